using UnityEngine;

public class NetworkBotController : MonoBehaviour
{
}
