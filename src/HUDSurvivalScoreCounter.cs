using UnityEngine;

public class HUDSurvivalScoreCounter : MonoBehaviour
{
}
