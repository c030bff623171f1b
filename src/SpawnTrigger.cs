/*
 * Sends the local player back to spawn when its collider enters this trigger. A Hunter's FP
 * controller goes to the Hunter spawn, and a Prop's selected prop goes to the Prop spawn.
 * Colliders owned by other clients are ignored here.
 */
using UnityEngine;

public class SpawnTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (other.transform.root.GetComponent<ControllerSystem>().isMine)
            {
                other.transform.root.GetComponent<ControllerSystem>().hunterController.m_FPController.SetPosition(RoundSystem.instance.spawnHunter.position);
            }
        }
        else if(other.CompareTag("Player Prop"))
        {
            if (other.transform.root.GetComponent<ControllerSystem>().isMine) 
            {
                other.transform.root.GetComponent<ControllerSystem>().propController.selectProp.transform.position = RoundSystem.instance.spawnProp.position;
            }
        }
    }
}
