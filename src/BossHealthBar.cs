/*
 * Shows the boss's health on a UI slider that reads the enemy's HP fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBar : MonoBehaviour
{

    [SerializeField] private Enemy boss;
    [SerializeField] private Slider slider;

    private void Start()
    {
        // The maximum is read only once, so a later change to maxHP does not rescale the bar.
        slider.maxValue = boss.maxHP;
    }

    private void Update()
    {
        // The value is read every frame, so the bar follows damage without any event.
        slider.value = boss.currentHP;
    }

}
