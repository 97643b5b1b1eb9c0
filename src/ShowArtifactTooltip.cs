/*
 * Shows a tooltip for an artifact while it is dragged with the mouse and hides it on release. The
 * header and body passed to CellsManager are localization keys chosen from artifactNumber in
 * Start.
 */
using UnityEngine;

public class ShowArtifactTooltip : MonoBehaviour
{
    public CellsManager cellsManager;
    public GameManager gameManager;

    public int artifactNumber;

    [Multiline]
    public string contentDescription;
    public string headerDescription;

    private void Start()
    {
        // Numbers 0 to 4 map to body keys 1 to 5, so 2 selects artifact_tooltip_body_3; any other
        // number keeps the inspector values.
        if (artifactNumber == 0)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_1";
        }
        if (artifactNumber == 1)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_2";

        }
        if (artifactNumber == 2)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_3";
        }
        if (artifactNumber == 3)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_4";
        }
        if (artifactNumber == 4)
        {
            headerDescription = "artifact_tooltip_header";
            contentDescription = "artifact_tooltip_body_5";
        }
    }

    void OnMouseUp()
    {
        cellsManager.HideTooltip();
    }

    void OnMouseDrag()
    {
        // Runs on every frame of a drag, passing the object's current position each time.
        cellsManager.ShowTooltip(headerDescription, contentDescription, transform.position);
    }

    void OnMouseUpAsButton()
    {
        cellsManager.HideTooltip();
    }
}
