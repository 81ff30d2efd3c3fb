// Stand-in for the in-app purchase listener: no store here, so no purchase is ever paid; the game only turns it on and off.
using UnityEngine;

public class SmartIAPListener : MonoBehaviour
{
}
