/*
 * Tutorial step that teaches looking, walking and jumping. BeginStep resets completion and starts
 * a coroutine with three polling stages, each showing its own platform-specific instruction. After
 * the last stage the instruction is cleared, the step reports complete and OnQuestButton is sent
 * to the Quests object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainingStep : Step 
{
    public TouchControl control;
    public CharacterMotor motor;
    public Transform[] distanse;
    public Transform playerCamera;

    private bool complete;
    
    public override void Start ()
    {
        base.Start();
    }
    
    public override bool IsCompleted ()
    {
        return complete;
    }

    public override void BeginStep()
    {
        Instruction(Language.GetForPlatform("Training_Look_Around", "Training_Look_Around_PC", "Quests", this));
        complete = false;
        StartCoroutine(CheckStatus());
    }

    IEnumerator CheckStatus()
    {
        Vector3 baseRot = playerCamera.transform.forward;
        while(true)
        {
            // A negative dot product means the camera faces more than 90° away from its starting
            // direction; only then are walking and jumping unlocked.
            if (Vector3.Dot(playerCamera.transform.forward, baseRot) < 0)
            {

                control.canWalk = true;
                motor.jumping.enabled = true;
                break;
            }
            yield return new WaitForSeconds(1);
        }
        Instruction(Language.GetForPlatform("Training_Walk", "Training_Walk_PC", "Quests", this));
        Vector3 basePos = playerCamera.transform.position;
        while (true)
        {
            Vector3 dir = playerCamera.transform.position - basePos;
            // A squared distance above 100 means the camera moved more than 10 units from where
            // this stage began.
            if (dir.sqrMagnitude > 100)
                break;
            yield return new WaitForSeconds(1);
        }

        Instruction(Language.GetForPlatform("Training_Jump", "Training_Jump_PC", "Quests", this));
        while(true)
        {
            if (motor.jumping.jumping)
                break;
            // Polled every 0.3 seconds rather than every second, since a jump lasts only briefly.
            yield return new WaitForSeconds(0.3f);
        }

        Instruction(string.Empty);
        // complete is set before the message, so a handler that checks IsCompleted sees true.
        complete = true;
        GameObject.FindWithTag("Quests").SendMessage("OnQuestButton");
        yield break;
    }

}
