/*
 * Base component for one quest step. It holds the story text and the menu and button Actions a
 * dialog offers. Subclasses override BeginStep, EndStep, IsCompleted and Complete, which by
 * default do nothing or report done. Start finds the inventory and the Quests object, and Hint and
 * Instruction message that object, so Start must run first.
 */
using System;
using UnityEngine;

[AddComponentMenu ("Quest/Step")]
 public class Step : MonoBehaviour
{
    [Serializable]
    public class Action    
    {
        public string text;
        public bool close;
        public bool accept;
        public Step next;
        public bool verify = true;
        public bool execute = true;
        
        public Quest[] dependencies = new Quest[0];
        
        /// <summary>
        /// True only when every dependency quest is completed; an empty array gives true.
        /// </summary>
        public bool IsAvailabel()
        {
            foreach (Quest quest in dependencies)
            {
                if (!quest.IsCompleted())
                    return false;
            }
            return true;
        }
    }

    public string story;
    public string pcStory;

    public Action[] menu = new Action[0];
    public Action[] buttons = new Action[0];
    public Step completeStep;

    public InventoryCollector inventory;
    
    protected GameObject questManager;

    public Quest quest
    {
        // Needs the step to be a direct child of an object carrying Quest; the lookup is repeated
        // on each access.
        get { return transform.parent.GetComponent<Quest>(); }
    }
    
    protected void Hint(string message)
    {
        questManager.SendMessage("OnStepUpdate", message);
    }
    
    protected void Instruction(string message)
    {
        questManager.SendMessage("OnStepInstruction", message);
    }

    public string GetStory()
    {
        // Picks between the general and the PC story key, then translates it.
        return Language.GetForPlatform(story, pcStory, "Quests", this);
    }
    
    public virtual void Start ()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Inventory");
        inventory = go.GetComponent<InventoryCollector>();
        questManager = GameObject.FindGameObjectWithTag("Quests");
    }

    public virtual bool IsCompleted()
    {
        return true;
    }

    public virtual void BeginStep ()
    {
        

    }
    
    public virtual void EndStep()
    {
        
    }
    
    public virtual string summary()
    {
        return GetStory();
        
    }
    
    public virtual bool Complete()
    {
        

        return true;
    }
}
