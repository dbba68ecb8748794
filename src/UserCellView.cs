/*
 * A scroller cell that shows a user's name, last login and message from a Hashtable passed as node
 * data.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UserCellView : EnhancedNode
{
    [SerializeField]
    Text txtUserName;

    [SerializeField]
    Text txtLastLogin;

    [SerializeField]
    Text txtMsg;

    void Awake()
    {

        OnSetObjData.Subscribe(dataHashtable =>
        {
            if (dataHashtable != null)
            {
                var hash = (Hashtable)dataHashtable;
                // Each key is optional, and its value must be a string. A missing key leaves that
                // Text as it was, for example from earlier data.
                if (hash.ContainsKey("name"))
                {
                    txtUserName.text = (string)hash["name"];
                }

                if (hash.ContainsKey("msg"))
                {
                    txtMsg.text = (string)hash["msg"];
                }

                if (hash.ContainsKey("lastlogin"))
                {
                    txtLastLogin.text = (string)hash["lastlogin"];
                }

            }

        }).AddTo(this);
    }
}
