/*
 * Maps a used block to messages. Use compares the block's type name and data with each BlockAction
 * and sends that entry's message, with the block, to its target. Every matching entry fires.
 */
using UnityEngine;
using Blocksters.Terrain.chunk;

public class UseBlock : MonoBehaviour
{
    [System.Serializable]
    public class BlockAction
    {
        public string name;
        public int data;
        public GameObject target;
        public string message;

    }

    public BlockAction[] blockAction;

    public void Use(Block block)
    {
        string name = block.type.name;

        foreach (var ba in blockAction)
        {
            if (ba.name == name && block.data == ba.data)
            {
                Debug.Log("Using block " + name);
                ba.target.SendMessage(ba.message, block, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
