// Stand-in for the TextMesh Pro package: a text component that keeps its text, colour and
// enabled state.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : UnityEngine.UI.Graphic
	{
		public string text = "";
	}

	public class TextMeshProUGUI : TMP_Text { }
}
