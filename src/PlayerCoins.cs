/*
 * Mirrors the GameManager coin total into the coin label every frame, starting from zero.
 */
using UnityEngine;

public class PlayerCoins : MonoBehaviour
{
    private void Start()
    {
        GameManager.Instance.coinText.text = 0.ToString();
    }
    private void Update()
    {
        // The cast drops any fraction, so 12.9 coins shows as 12.
        GameManager.Instance.coinText.text = ((int)GameManager.Coins).ToString();
    }
}
