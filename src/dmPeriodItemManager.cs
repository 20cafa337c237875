/*
 * Tracks shop items with an expiry time, keyed by tab and item index, and once a second either
 * updates their remaining-time labels on dmShopScript or reports them as expired. AddItem replaces
 * any existing entry with the same key, so each key appears at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class dmPeriodItemManager : MonoBehaviour
{
    public static dmPeriodItemManager instance;

    List<PeriodItem> items;

    public int itemsCount;

    private void Update()
    {
        itemsCount = items.Count;
    }

    void Start()
    {
        items = new List<PeriodItem>();
        StartCoroutine(ItemPeriodCheckRoutine());
        instance = this;
    }

    IEnumerator ItemPeriodCheckRoutine()
    {
        // Waits frame by frame until dmShopScript.instance exists, since every update below writes
        // into it.
        while (true)
        {

            if(dmShopScript.instance != null)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        while (true)
        {
            // Iterates over a copy so that expired entries can be removed from items during the
            // loop.
            foreach(PeriodItem item in items.ToArray())
            {
                if(DateTime.Compare(item.expiredDate, DateTime.Now) < 0)
                {
                    // Hands expired entries to dmShopScript.ItemExpired with their indices, then
                    // drops them.
                    dmShopScript.instance.ItemExpired(item.tabIndex, item.itemIndex);
                    items.Remove(item);
                }
                else
                {
                    TimeSpan ts = item.expiredDate - DateTime.Now;

                    // With more than a day left the label shows whole days, so 2 days 3 hours
                    // shows 02 followed by the day suffix; otherwise 5 h 4 min 3 s shows 05:04:03.
                    if(DateTime.Compare(item.expiredDate, DateTime.Now.AddDays(1)) > 0)
                    {
                        dmShopScript.instance.items[item.tabIndex, item.itemIndex].periodText.text = string.Format("{0:D2}일", ts.Days);
                    }
                    else
                    {
                        dmShopScript.instance.items[item.tabIndex, item.itemIndex].periodText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
                    }
                }
            }
            yield return new WaitForSeconds(1f);
            // 1초 마다 반복.

        }
    }

    public bool IsExist(int _tabIndex, int _itemIndex)
    {
        foreach(PeriodItem item in items)
        {
            if(item.tabIndex == _tabIndex && item.itemIndex == _itemIndex)
            {
                return true;
            }
        }
        return false;
    }

    public void AddItem(int _tabIndex, int _itemIndex, DateTime _expiredDate)
    {
        if (IsExist(_tabIndex, _itemIndex))
        {
            Debug.Log("중복되어 기존거 제거후 갱신");
            RemoveItemOfIndex(_tabIndex, _itemIndex);
        }
        PeriodItem newItem = new PeriodItem();
        newItem.tabIndex = _tabIndex;
        newItem.itemIndex = _itemIndex;
        newItem.expiredDate = _expiredDate;

        items.Add(newItem);
    }

    public void RemoveItemOfIndex(int _tabIndex, int _itemIndex)
    {
        foreach (PeriodItem item in items)
        {
            if (item.tabIndex == _tabIndex && item.itemIndex == _itemIndex)
            {
                // Returns right after Remove because continuing a foreach over a modified list
                // would throw.
                items.Remove(item);
                return;
            }
        }
    }
}

public class PeriodItem
{
    public int tabIndex;
    public int itemIndex;
    public DateTime expiredDate;
}
