/*
 * Ends the run through the shared GameScene flag when the player touches anything whose tag
 * contains Hurdles.
 */
using UnityEngine;

public class PlayerPhysics : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Contains("Hurdles"))
        {
            GameScene.IsGameEnd = true;
        }
    }
}
