using UnityEngine;
using Blocksters.Terrain.chunk;
using Blocksters.MathLib;

/// <summary>
/// This implements movement specific for Environment characters with some logic for AI. Overrides the basic CharacterMotor.
/// </summary>
public class AICharacterMotor : CharacterMotor {

    /// <summary>
    /// The quaternion lookat.
    /// </summary>
    public Quaternion lookat;

    /// <summary>
    /// The rotation speed, how fast this can turn.
    /// </summary>
    public float rotationSpeed = 1f;

    /// <summary>
    /// true if touching player for EnvironmentCharacters (we need to kill our selfs if no chunk is here any more.
    /// </summary>
    public bool TouchingPlayer;

    /// <summary>
    /// Update function that actually updates the position and does calulations.
    /// </summary>
    protected override void UpdateFunction() {

        // Turns toward lookat a fraction per frame, so faster rotationSpeed or longer frames turn
        // further.
        transform.localRotation = Quaternion.Slerp(transform.localRotation, lookat, rotationSpeed * DeltaTime() );

        // Cleared each frame before the base update runs.
        TouchingPlayer = false;

        base.UpdateFunction();
    }

    void OnCollisionEnter(Collision collision) {
        Debug.Log("Collided with " + collision.gameObject );
    }

    /// <summary>
    /// Called when a chunk is dropped, see if it's the one we are on...
    /// </summary>
    /// <param name="chunk">The chunk that is actually dropped.</param>
    public void OnChunkDropped(Chunk chunk) {
        Vector3 pos = transform.position;

        // FloorToInt keeps negatives in the lower block: -0.5 gives -1, not 0.
        Vector3i blockpos = new Vector3i( Mathf.FloorToInt(pos.x), Mathf.FloorToInt(pos.y), Mathf.FloorToInt(pos.z) ); // Watch out: NOT rounding!
        // Shifting by LogSize gives chunk coordinates; with LogSize 4, block 37 is chunk 2.
        blockpos=blockpos.ShiftRight(Chunk.LogSize); // move down to get chunk pos.

        var droppedChunkPos = chunk.Origin.ShiftRight(Chunk.LogSize);
        // Only the motor standing in the dropped chunk removes itself.
        if (blockpos==droppedChunkPos) {
            // remove:
            Destroy(gameObject);
        }
    }
}
