/*
 * Declares an empty component; attaching it adds no data or behavior to a GameObject.
 */
using UnityEngine;

public class LayerInfo : MonoBehaviour
{

}
