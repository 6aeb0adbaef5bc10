/*
 * Logs the names of all items in the assigned databases at Start as one multi-line message,
 * database by database.
 */
using System.Text;
using UnityEngine;

public class ItemLogger : MonoBehaviour 
{
    public InvDatabase[] databases;

	void Start ()
	{
	    StringBuilder builder = new StringBuilder();
        builder.AppendLine("Item list");
	    foreach (InvDatabase database in databases)
	    {
	        foreach (InvBaseItem item in database.items)
	        {
	            builder.AppendLine(item.name);
	        }
	    }
        Debug.Log(builder.ToString());
	}
}
