/*
 * Initializes LocalizationController on start and forwards language choices to its
 * ChangeLocalization.
 */
using UnityEngine;

public class SetLocalization : MonoBehaviour
{
    private void Start() => LocalizationController.Init();

    public void SetLanguage(string lang) => LocalizationController.ChangeLocalization(lang);
}
