using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class textcheck : MonoBehaviour
{
    public List<Text> list = new List<Text>();
    public List<Text> noformat = new List<Text>();
    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any list assigned in the inspector.
        list = this.gameObject.GetComponentsInChildrenList<Text>(true);
        list.ForEach(a =>
        {
            var f = a.GetComponent<UITextFormatter>();
            // Unity's bool check is false for a missing component, so unformatted labels land
            // here.
            if(!f)
            {
                noformat.Add(a);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
}
