using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SimpleLocalization
{
    /// <summary>
    /// Localize text component using TextMeshProUGUI.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizedTextMeshPro : MonoBehaviour
    {
        public string LocalizationKey;

        /// <summary>
        /// Sets the text at startup.
        /// </summary>
        public void Start()
        {
            Localize();
            LocalizationManager.LocalizationChanged += Localize;
        }

        public void OnDestroy()
        {
            LocalizationManager.LocalizationChanged -= Localize;
        }

        /// <summary>
        /// Localizes text and sets it to the attached TextMeshProUGUI.
        /// </summary>
        private void Localize()
        {
            GetComponent<TextMeshProUGUI>().text = LocalizationManager.Localize(LocalizationKey);
            // Turns the literal backslash-n in stored strings into a real newline.
            GetComponent<TextMeshProUGUI>().text = GetComponent<TextMeshProUGUI>().text.Replace("\\n", "\n");
        }
    }
}
