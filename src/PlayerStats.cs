/*
 * Holds static coin and health values that can be shared without an instance; nothing here changes
 * them.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public static int Coins;
    public static float Hp;
}
