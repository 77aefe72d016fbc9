using UnityEngine;

public class MouseOverHighlight : MonoBehaviour
{
    public bool HideSilhouetteOnMouseOut = true;

    public MouseOverHighlightType Type;
    private bool isHighlighted = false;
    public bool DisableAutomaticHighlight = false;
    private bool isMouseOver = false;

    /// <summary>
    /// Gets the color for the given highlight type. When hideSilhouetteOnMouseOut is set
    /// and the mouse is out, the color is set to a = 0
    /// </summary>
    public static Color GetColorFromType(MouseOverHighlightType type, bool mouseOut, bool hideSilhouetteOnMouseOut)
    {
        Color color = Color.white;

        switch (type)
        {
            case MouseOverHighlightType.NPC:
                color = GameState.NpcOutlineColor;
                break;
            case MouseOverHighlightType.Object:
                color = GameState.ActiveObjectOutlineColor;
                break;
            case MouseOverHighlightType.Plant:
                color = GameState.PlantOutlineColor;
                break;
            case MouseOverHighlightType.Player:
                color = GameState.PlayerOutlineColor;
                break;
            case MouseOverHighlightType.Zombie:
                color = GameState.ZombieOutlineColor;
                break;
            case MouseOverHighlightType.TaskMarker:
                color = new Color(74f / 255f, 63f / 255f, 49f / 255f);
                break;
        }

        if (hideSilhouetteOnMouseOut && mouseOut)
        {
            color.a = 0f;
        }

        return color;
    }

    void Start()
    {
        Highlight();
        UnHighlight();
    }

    /// <summary>
    /// Highlight/Unhighlight with appropriate color
    /// </summary>
    void Update()
    {
        // Don't highlight objects outside farm mode
        if (isHighlighted)
        {
            if (GameState.Mode != GameMode.Game || !enabled)
            {
                UnHighlight();
            }
        }

        // Clicking an object may destroy it and that 'up' event is catched by the object under the cursor
        // OnMouseDown is broadcasted to the destroyed parent, if the mouse is over one of its children
        if (isHighlighted && GameState.IsGoingInMouseDirection && Input.GetMouseButtonUp(0))
        {
            gameObject.BroadcastMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }
    }

    public bool IsHighlighted()
    {
        return isHighlighted;
    }

    //Highlight object when mouse cursor is over it
    void OnMouseEnter()
    {
        isMouseOver = true;

        if (DisableAutomaticHighlight)
        {
            return;
        }

        if (GameState.Mode != GameMode.Game)
        {
            return;
        }

        if (!enabled)
        {
            return;
        }

        if (GameState.IsMouseOverGui)
        {
            return;
        }

        Highlight();
    }

    //Discontinue highlighting when mouse cursor is no longer over this object's mesh
    void OnMouseExit()
    {
        isMouseOver = false;

        if (DisableAutomaticHighlight)
        {
            return;
        }

        UnHighlight();
    }

    public bool IsMouseOver()
    {
        return isMouseOver;
    }

    private bool IsAllowed()
    {
        AllowableFeature[] features = GetComponentsInChildren<AllowableFeature>();

        foreach (AllowableFeature feature in features)
        {
            if (!feature.IsAllowed())
            {
                return false;
            }
        }

        return true;
    }

    public void Highlight()
    {
        if (!IsAllowed())
        {
            return;
        }

        if (Type == MouseOverHighlightType.TaskMarker)
        {
            Helper.SetShaderOutlinesRecursively(gameObject, true, GetColorFromType(Type, false, HideSilhouetteOnMouseOut), Helper.TaskMarkerRenderQueue, false, 0.1f);
        }
        else
        {
            Helper.SetShaderOutlinesRecursively(gameObject, true, GetColorFromType(Type, false, HideSilhouetteOnMouseOut), Helper.PlayerHighlightRenderQueue);
        }

        isHighlighted = true;
    }

    public void UnHighlight()
    {
        if (Type == MouseOverHighlightType.TaskMarker)
        {
            Helper.SetShaderOutlinesRecursively(gameObject, true, GetColorFromType(Type, false, HideSilhouetteOnMouseOut), Helper.TaskMarkerRenderQueue, false, 0.0f);
        }
        else
        {
            Helper.SetShaderOutlinesRecursively(gameObject, false, GetColorFromType(Type, true, HideSilhouetteOnMouseOut), Helper.ObjectRenderQueue);
        }

        isHighlighted = false;
    }
}
