/*
 * Fills a UI list with every item flagged for the creative book while the object is enabled, and
 * empties it when disabled. Awake appends each database's items to items once. LoadItems
 * instantiates template for every shown item, hands the item over through a ShowItem message, then
 * sends Reposition on this object to lay the rows out.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreativeBook : MonoBehaviour {

    public GameObject template;
    public InvDatabase[] databases;
    public List<InvBaseItem> items;
    
    public void ClearList()
    {
        Transform me = transform;
        // Destroy is deferred to frame end, so childCount and the indices stay stable while the
        // loop runs.
        for (int i = 0; i < me.childCount; ++i)
        {
            Destroy(me.GetChild(i).gameObject);
        }
    }

    public void LoadItems()
    {
        Debug.Log("Loading creative list");
        foreach (InvBaseItem item in items)
        {
            if (!item.showInCreativeBook)
            {
                continue;
            }

            GameObject go = (GameObject) Instantiate(template);
            go.transform.parent = transform;
            go.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            go.SendMessage("ShowItem", item);

        }

        SendMessage("Reposition");
    }

    void Awake ()
    {
        foreach (InvDatabase db in databases)
        {
            foreach (InvBaseItem item in db.items)
            {
                items.Add(item);
            }
        }

        Debug.Log("Instantiating Creative book");
    }

    void OnEnable()
    {
        LoadItems();
    }

    void OnDisable()
    {
        ClearList();
    }
}
