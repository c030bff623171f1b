/*
 * Every 0.1 s, casts a 50-unit ray from the centre of cam and writes the hit player's root object
 * name into the shared name label from NGUIRoundSystem. Hunters and spectators see names only on
 * colliders tagged Player. Props also see them on colliders tagged Player Prop. Any other hit, or
 * no hit, clears the label.
 */
using UnityEngine;

public class ShowPlayerName : MonoBehaviour 
{
    public enum PlayerEnum { Hunter, Prop, Spectate }
    public PlayerEnum player;
    public Camera cam;

    private UILabel label;
    private string playerName;
    private float timer = 0.1f;

	private void Start () 
    {
        label = NGUIRoundSystem.instance.playerNameLabel;

        playerName = PhotonNetwork.player.name;
	}
	
    private RaycastHit hit;
	private void Update () 
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            timer = 0.1f;
            Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            if (Physics.Raycast(ray, out hit, 50f))
            {
                if (player == PlayerEnum.Hunter || player == PlayerEnum.Spectate)
                {
                    if (hit.collider.CompareTag("Player"))
                    {
                        string n = hit.transform.root.name;
                        // Hitting your own body leaves the label as it was rather than clearing
                        // it.
                        if (n != playerName)
                        {
                            label.text = n;
                        }
                    }
                    else
                    {
                        label.text = string.Empty;
                    }
                }
                else if(hit.collider.CompareTag("Player Prop") || hit.collider.CompareTag("Player"))
                {
                    string n = hit.transform.root.name;
                    if (n != playerName)
                    {
                        label.text = n;
                    }
                }
                else
                {
                    label.text = string.Empty;
                }
            }
            else
            {
                label.text = string.Empty;
            }
        }
	}
}
