/*
 * Sets the Text on the same object to the translation of LocalizationKey on Start and again
 * whenever LocalizationChanged fires, and OnDestroy removes the handler from the static event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleLocalization
{
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        public string LocalizationKey;

        public void Start()
        {
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy()
        {
            LocalizationManager.LocalizationChanged -= Localize;
        }

        private void Localize()
        {
            GetComponent<Text>().text = LocalizationManager.Localize(LocalizationKey);
        }
    }
}
