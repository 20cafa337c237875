/*
 * Shows queued text messages one at a time in a single top-level box with an OK button. Each
 * AddMessage adds its text to the queue and, if the box is hidden, shows the front item at once.
 * OkButtonPressed then shows the next text, or hides the box and runs the pending callback once
 * the queue is empty. The callback is a static multicast delegate that collects every function
 * passed in and is cleared after it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

/*
 * 가장 상위에 뜨는 MessageBox를 관리하는 스크립트입니다.
 * 간단한 메세지 + 한개의 버튼을 가진 MessageBox를 사용해요.
 */ 
public class dmMessageBoxManager : MonoBehaviour
{
	public delegate void MyDelegate();
	
	public static dmMessageBoxManager instance;
	public static MyDelegate okCallback;
	
	public GameObject blockTouchPanel;
    public GameObject minimalMessageBox;
    public Button button;
    
    
    Queue queue = new Queue();
    
    // Use this for initialization
    void Start ()
    {
        instance = this;
    }

    public void OkButtonPressed ()
	{
        AudioManager.instance.PlaySoundEffect(SoundEffect.buttonSound1);
		
		if (queue.Count > 0)
		{
			// The text sits on the first child of the box's first child. The queue holds plain
			// objects, so each item is cast back to string.
			minimalMessageBox.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = (queue.Dequeue() as String).ToString();
		}
		else
		{
			minimalMessageBox.SetActive(false);
			if (okCallback != null)
			{
				okCallback();
				okCallback = null;
			}
		}

	}

	public void AddMessage(string title, bool hasButton)
	{
		queue.Enqueue(title);
		// For example, when the box is hidden, one call shows its text at once and leaves the
		// queue empty; a second call while the box is showing keeps its text queued until OK is
		// pressed.
		if (!minimalMessageBox.activeInHierarchy)
		{
			minimalMessageBox.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
				(queue.Dequeue() as String).ToString();
                minimalMessageBox.SetActive(true);
        }

		if (!hasButton && queue.Count == 0) // a message still waiting behind the shown one keeps its OK button
		{
					button.gameObject.SetActive(false);			
		}
		else
		{
			button.gameObject.SetActive(true);
		}
	}
	
    public void AddMessage(string title)
    {
	    queue.Enqueue(title);
		
	    if (!minimalMessageBox.activeInHierarchy)
	    {
			minimalMessageBox.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
				(queue.Dequeue() as String).ToString();
		    minimalMessageBox.SetActive(true);	    
	    }
	    button.gameObject.SetActive(true);
	    
    }
    
    public void AddMessage(string title, MyDelegate func)
    {
	    // func is added to whatever earlier calls registered, so all registered callbacks run
	    // together after the last message is dismissed.
	    okCallback += func;
	    
	    queue.Enqueue(title);
		
	    if (!minimalMessageBox.activeInHierarchy)
	    {
		    minimalMessageBox.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
			    (queue.Dequeue() as String).ToString();
		    minimalMessageBox.SetActive(true);
		    
	    }
	    button.gameObject.SetActive(true);

    }

    public void SetBlockTouchPanelEnable(bool b)
    {
	    blockTouchPanel.SetActive(b);
    }
}
