/*
 * Runs a room chat. Typed text is filtered and sent by RPC to every player, including the sender,
 * and each receiver's Chat adds it with an author label. System lines from AddLine and the Photon
 * callbacks go into the same list, which holds at most maxLine entries and is redrawn in full into
 * one Text after each change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


[RequireComponent(typeof(PhotonView))]
public class UGuiRoomChat : Photon.MonoBehaviour
{

    public InputField inputfield;

    public Text textUi;

    public int maxLine;

    private string inputLine = string.Empty;

    public List<string> messages = new List<string>();

    public void ChatStartButtonPressed()
    {
        Debug.Log("chat button");
        inputfield.gameObject.SetActive(true);
        inputfield.text = string.Empty;
        inputfield.Select();
        inputfield.ActivateInputField();
    }

    public void OnEndEdited()
    {
        // Empty input leaves the field open and sends nothing.
        if (inputfield.text == string.Empty)
        {
            return;
        }

        this.inputLine = inputfield.text;
        // The line is filtered in place before the RPC, so every receiver gets the filtered text.
        dmBadWordFilter.instance.ChangeBadWordToStar(ref inputLine);
        this.photonView.RPC("Chat", PhotonTargets.All, new object[]{this.inputLine});

        this.inputLine = string.Empty;
        inputfield.text = string.Empty;

        inputfield.gameObject.SetActive(false);
    }


    public void redrawText ()
    {
        this.textUi.text = string.Empty;
        for(int nIndex=0; nIndex <= this.messages.Count - 1; nIndex++)
        {
            this.textUi.text += this.messages[nIndex];
            this.textUi.text += "\n";
        }
    }

    [PunRPC]
    public void Chat(string newLine, PhotonMessageInfo mi)
    {
        // Uses the sender's ID when the nickname is empty, and anonymous when there is no sender.
        string author = "anonymous";
        if (mi.sender != null)
        {
            if (!string.IsNullOrEmpty(mi.sender.NickName))
            {
                author = mi.sender.NickName;
            }
            else
            {
                author = "player " + mi.sender.ID;
            }
        }

        messages.Add("<color=#BCBDE7FF>[" + author + "] </color>" + newLine);
        // Only the oldest line is removed on each add, so once the list reaches maxLine its count
        // stays there.
        if (messages.Count > this.maxLine)
        {
            messages.RemoveAt(0);
        }

        this.redrawText();
    }

    // Since we don't have to go through an RPC, this can be used for system messages.
    public void AddLine(string newLine)
    {
        messages.Add("<color=yellow><b>" + newLine + "</b></color>");
        if (messages.Count > this.maxLine)
        {
            messages.RemoveAt(0);
        }

        this.redrawText();
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        string message;
        if (player.IsLocal)
        {
            message = "You are Master Client now.";
        }
        else
        {
            message = player.NickName + " is Master Client now.";
        }

        this.AddLine(message); // the public chat shows what happened.
    }

    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // The player's string form serves as the name in the join notice.
        AddLine(player + "님이 접속했습니다.");
    }

    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        AddLine(player + "님이 나갔습니다.");
    }
}
