/*
 * Static utility functions used by game components such as MouseOverHighlight. Grid helpers snap
 * world positions to integer cells. With the AStar grid, they find the nearest free cell or the
 * reachable neighbour of a cell with the shortest path. The recursive helpers walk a GameObject
 * and every descendant through its Transform, changing layers, shaders, render queues, outline
 * parameters, colours, renderer visibility or collider state. MouseOverHighlight switches outlines
 * through SetShaderOutlinesRecursively, using the render queue constants declared here. The rest
 * draws GUI progress bars, merges textures, caches a solid texture and finds the nearest tagged
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Небольшой список полезных функций
/// </summary>
public static class Helper
{
    // Render Queue Constants
    public const int ObjectRenderQueue = 2001;
    /// <summary>
    /// Has the same value as ObjectRenderQueue, so characters and objects share one queue, just
    /// past Unity's Geometry queue (2000).
    /// </summary>
    public const int CharacterRenderQueue = 2001;
    /// <summary>
    /// Highlight queues rise in steps of ten (2006, 2016, 2026), so a higher constant renders after
    /// a lower one. MouseOverHighlight uses PlayerHighlightRenderQueue for every highlighted type
    /// except task markers.
    /// </summary>
    public const int ObjectHighlightRenderQueue = 2006;
    public const int NpcHighlightRenderQueue = 2016;
    public const int PlayerHighlightRenderQueue = 2026;
    /// <summary>
    /// Lies above Unity's Transparent queue (3000), so task markers render after transparent
    /// geometry.
    /// </summary>
    public const int TaskMarkerRenderQueue = 3010;

    /// <summary>
    /// Привязывает мировые координаты к ближайшему значению сетки ферм
    /// </summary>
    public static Vector3 GetGridPosition(Vector3 worldPosition)
    {
        // Mathf.Round sends a .5 fraction to the even integer, so 2.5 snaps to 2 and 3.5 snaps to
        // 4. Height is rounded here too, unlike in the two-argument overload.
        worldPosition.x = Mathf.Round(worldPosition.x);
        worldPosition.y = Mathf.Round(worldPosition.y);
        worldPosition.z = Mathf.Round(worldPosition.z);

        return worldPosition;
    }

    /// <summary>
    /// Привязывает мировые координаты к ближайшему значению сетки ферм
    /// </summary>
    public static Vector3 GetGridPosition(float x, float z)
    {
        // Height is forced to 0, matching the y of the candidate cells that
        // FindNearestFreePosition builds.
        return new Vector3(Mathf.Round(x), 0.0f, Mathf.Round(z));
    }

    /// <summary>
    /// Ставит у всех дочерних элементов слой newLayer
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int newLayer, params string[] exceptTag)
    {
        // An object whose tag is in exceptTag keeps its layer, but its children are still visited
        // and may change. With no tags given, every object is changed.
        if (exceptTag.Length == 0 || !InArray(exceptTag, obj.tag))
        {
            obj.layer = newLayer;
        }

        // Enumerating a Transform yields only its direct children; the recursion reaches deeper
        // levels.
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer, exceptTag);
        }
    }

    /// <summary>
    /// Проверяет, существует ли ключ массиве
    /// </summary>
    public static bool InArray(string[] haystack, string needle)
    {
        // Linear scan using ordinal string equality; an empty haystack returns false.
        foreach (string key in haystack)
        {
            if (key == needle)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets all shaders for all material recursively
    /// </summary>
    public static void SetAllMaterialShadersRecursively(GameObject obj, Shader shader)
    {
        // Objects without a renderer are skipped, but their children are still processed.
        if (obj.renderer != null)
        {
            // Reading renderer.materials yields this renderer's own material instances, so the
            // change does not reach other objects that share the material asset.
            foreach (Material material in obj.renderer.materials)
            {
                material.shader = shader;
            }
        }

        foreach (Transform child in obj.transform)
        {
            SetAllMaterialShadersRecursively(child.gameObject, shader);
        }
    }

    /// <summary>
    /// Рисует ProgressBar
    /// </summary>
    public static void DrawProgressBar(Rect rect, Texture2D baseTexture, Texture2D overlay, float progress, int leftPixelOffset = 0)
    {
        GUI.DrawTexture(rect, baseTexture);
        // The clip group starts at the bar's left edge. Its width is leftPixelOffset plus the
        // progress share of the rest: width 200, offset 10 and progress 0.5 give 10 + 190 × 0.5 =
        // 105 pixels. Progress is clamped to 0..1.
        GUI.BeginGroup(new Rect(rect.xMin, rect.yMin, leftPixelOffset + (rect.width - leftPixelOffset) * Mathf.Clamp01(progress), rect.height));
        // The overlay is drawn at full bar size in group coordinates, so the group clips it to the
        // filled part instead of squeezing it.
        GUI.DrawTexture(new Rect(0, 0, rect.width, rect.height), overlay);
        GUI.EndGroup();
    }

    /// <summary>
    /// Рисует ProgressBar
    /// </summary>
    public static void DrawProgressBar(Rect rect, Texture2D baseTexture, Texture2D overlay, float progress, int leftPixelOverlayInset, int rightPixelOverlayInset)
    {
        GUI.DrawTexture(rect, baseTexture);
        // Only the span between the two insets fills. Width 200, left 10, right 20 and progress
        // 0.5 give a group that starts 10 pixels in and is 170 × 0.5 = 85 pixels wide.
        GUI.BeginGroup(new Rect(rect.xMin + leftPixelOverlayInset, rect.yMin, (rect.width - leftPixelOverlayInset - rightPixelOverlayInset) * Mathf.Clamp01(progress), rect.height));
        // Shifting the overlay left by the inset keeps it aligned with the base texture, so in
        // that example the visible slice is overlay pixels 10 to 95.
        GUI.DrawTexture(new Rect(-leftPixelOverlayInset, 0, rect.width, rect.height), overlay);
        GUI.EndGroup();
    }

    /// <summary>
    /// Находит ближайшую свободную ячейку
    /// </summary>
    public static Vector3 FindNearestFreePosition(Vector3 origin)
    {
        // A snapped origin that is already free is returned without scanning the grid.
        if (AStar.Instance.IsPositionFree(GetGridPosition(origin)))
        {
            return GetGridPosition(origin);
        }

        List<PositionDistance> positionDistances = new List<PositionDistance>();

        // Every cell of the AStar.Width × AStar.Height grid is considered, so the cost grows with
        // the map size, not with the distance to the answer.
        for (int x = 0; x < AStar.Width; x++)
        {
            for (int z = 0; z < AStar.Height; z++)
            {
                PositionDistance pd = new PositionDistance();
                // Candidates lie at y = 0, and distance is measured from the unsnapped origin,
                // including its height.
                pd.position = new Vector3(x, 0, z);
                pd.distance = Vector3.Distance(origin, pd.position);

                // Blocked cells are dropped here; IsPositionFree is checked only while walking the
                // sorted list.
                if (!AStar.Instance.IsPositionBlocked(pd.position))
                {
                    positionDistances.Add(pd);
                }
            }
        }

        // Nearest cells come first. List.Sort is not stable, so which of several equally distant
        // cells wins is not fixed.
        positionDistances.Sort((p1, p2) => p1.distance.CompareTo(p2.distance));

        foreach (PositionDistance pd in positionDistances)
        {
            if (AStar.Instance.IsPositionFree(pd.position))
            {
                return pd.position;
            }
        }

        // If no cell anywhere is free, the original, unsnapped origin is returned.
        return origin;
    }

    /// <summary>
    /// Объединяет две текстуры
    /// </summary>
    public static Texture2D GetCombinedTexture(Texture2D baseTexture, Texture2D overlay, Rect targetRect)
    {
        // Reads from and writes to the same rectangle in both textures.
        return GetCombinedTexture(baseTexture, overlay, targetRect, targetRect);
    }

    /// <summary>
    /// Объединяет две текстуры
    /// </summary>
    public static Texture2D GetCombinedTexture(Texture2D baseTexture, Texture2D overlay, Rect targetRect, Rect destinationRect)
    {
        Texture2D result = new Texture2D(baseTexture.width, baseTexture.height);
        // The copy leaves baseTexture untouched, and the caller owns the new texture that each
        // call returns. GetPixels requires both source textures to be readable.
        result.SetPixels(baseTexture.GetPixels());

        // Overwrites, without blending, the targetRect block of the copy with the destinationRect
        // block of the overlay. Rect values are truncated to int, and both rects must have the
        // same width and height so the pixel array fits the block.
        result.SetPixels((int)targetRect.x, (int)targetRect.y, (int)targetRect.width, (int)targetRect.height, overlay.GetPixels((int)destinationRect.x, (int)destinationRect.y, (int)destinationRect.width, (int)destinationRect.height));

        // Apply uploads the changed pixels; without it the rendered texture would not show the
        // overlay.
        result.Apply();

        return result;
    }

    /// <summary>
    /// Cache that is filled on the first GetSolidTexture call and then reused.
    /// </summary>
    private static Texture2D SolidTexture = null;

    /// <summary>
    /// Gets a static solid image
    /// </summary>
    public static Texture2D GetSolidTexture()
    {
        if (SolidTexture == null)
        {
            // If the "solid" resource is missing, Load returns null, the cache stays empty and
            // every later call retries the load.
            SolidTexture = (Texture2D)Resources.Load("solid", typeof(Texture2D));
        }

        return SolidTexture;
    }

    /// <summary>
    /// Sets the shader render queue for all shaders recursively
    /// </summary>
    public static void SetShaderRenderQueueRecursively(GameObject obj, int renderQueue)
    {
        if (obj.renderer != null)
        {
            foreach (Material material in obj.renderer.materials)
            {
                // Only these eight shader names receive the new queue. Materials with any other
                // shader, including the Shadow variants handled in SetShaderOutlinesRecursively,
                // keep their queue.
                if (material.shader.name == ("FFYL/Active Object")
                    || material.shader.name == ("FFYL/Active Object Outline")
                    || material.shader.name == ("FFYL/Active Object Wind")
                    || material.shader.name == ("FFYL/Active Object Outline Wind")
                    || material.shader.name == ("FFYL/Character 1 Layer")
                    || material.shader.name == ("FFYL/Character 2 Layer")
                    || material.shader.name == ("FFYL/Character 3 Layer")
                    || material.shader.name == ("FFYL/Character 4 Layer"))
                {
                    material.renderQueue = renderQueue;
                }
            }
        }

        foreach (Transform item in obj.transform)
        {
            SetShaderRenderQueueRecursively(item.gameObject, renderQueue);
        }
    }

    /// <summary>
    /// Switches the outline shaders and sets the render queue for all materials recursively
    /// </summary>
    public static void SetShaderOutlinesRecursively(GameObject obj, bool showOutline, Color outlineColor, int renderQueue, bool setColor = true, float outlineWidth = 0.1f)
    {
        if (obj.renderer != null)
        {
            foreach (Material material in obj.renderer.materials)
            {
                // Showing swaps each listed base shader for its outline counterpart from the
                // shader manager, and hiding swaps it back. Shaders already in the requested
                // state, or not listed, are left unchanged.
                if (showOutline)
                {
                    if (material.shader.name == ("FFYL/Active Object"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectOutline;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadowOutline;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Wind"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectOutlineWind;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow Wind"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadowOutlineWind;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow Transparent"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadowTransparentOutline;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow Cutout"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadowCutoutOutline;
                    }
                }
                else
                {
                    if (material.shader.name == ("FFYL/Active Object Outline"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObject;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow Outline"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadow;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Outline Wind"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectWind;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow Outline Wind"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadowWind;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow Transparent Outline"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadowTransparent;
                    }
                    else if (material.shader.name == ("FFYL/Active Object Shadow Cutout Outline"))
                    {
                        material.shader = StandardControl.GetShaderManager().ActiveObjectShadowCutout;
                    }
                }

                // Materials whose queue is 4337 keep it. Every other material in the hierarchy
                // gets renderQueue, whatever its shader.
                if (material.renderQueue != 4337)
                {
                    material.renderQueue = renderQueue;
                }

                // This check runs after the swap, so it sees the shader just assigned. Outline
                // width, and colour when setColor is true, go only to outline and character
                // shaders.
                if (material.shader.name == ("FFYL/Active Object Outline")
                    || material.shader.name == ("FFYL/Active Object Outline Wind")
                    || material.shader.name == ("FFYL/Character 1 Layer")
                    || material.shader.name == ("FFYL/Character 2 Layer")
                    || material.shader.name == ("FFYL/Character 3 Layer")
                    || material.shader.name == ("FFYL/Character 4 Layer")
                    || material.shader.name == ("FFYL/Active Object Shadow Outline")
                    || material.shader.name == ("FFYL/Active Object Shadow Outline Wind")
                    || material.shader.name == ("FFYL/Active Object Shadow Transparent Outline")
                    || material.shader.name == ("FFYL/Active Object Shadow Cutout Outline"))
                {
                    material.SetFloat("_Outline", outlineWidth);

                    // MouseOverHighlight passes setColor false for task markers, so they keep
                    // their outline colour and only the width changes, between 0.1 and 0.
                    if (setColor)
                    {
                        material.SetColor("_OutlineColor", outlineColor);
                    }
                }
                else if (material.shader.name == ("GUI/Text Shader"))
                {
                    // A GUI/Text Shader material receives renderQueue here even when it held 4337
                    // and was skipped above.
                    material.renderQueue = renderQueue;
                }
            }
        }

        foreach (Transform item in obj.transform)
        {
            SetShaderOutlinesRecursively(item.gameObject, showOutline, outlineColor, renderQueue, setColor, outlineWidth);
        }
    }

    /// <summary>
    /// Рекурсивно изменяет цвет материалов
    /// </summary>
    public static void SetMaterialColorRecursively(Transform obj, Color color)
    {
        if (obj.renderer != null)
        {
            foreach (Material material in obj.renderer.materials)
            {
                // Writes the _Color property of every material; the change is visible only if the
                // shader uses that property.
                material.SetColor("_Color", color);
            }
        }

        // Takes a Transform rather than a GameObject, so enumerating it directly visits the child
        // transforms.
        foreach (Transform item in obj)
        {
            SetMaterialColorRecursively(item, color);
        }
    }


    /// <summary>
    /// Изменение видимости игрового объекта
    /// </summary>
    public static void SetVisibilityRecursively(GameObject obj, bool visibility)
    {
        if (obj.renderer != null)
        {
            // Only the renderer is toggled; scripts, colliders and the GameObject itself stay
            // active.
            obj.renderer.enabled = visibility;
        }

        foreach (Transform item in obj.transform)
        {
            SetVisibilityRecursively(item.gameObject, visibility);
        }
    }

    /// <summary>
    /// Enables Colliders for the obj and all childs
    /// </summary>
    public static void SetColliderEnabledRecursively(GameObject obj, bool enabled)
    {
        if (obj.collider != null)
        {
            // A disabled collider stops taking part in collisions and raycasts, which also stops
            // mouse events such as OnMouseEnter on MouseOverHighlight.
            obj.collider.enabled = enabled;
        }

        foreach (Transform item in obj.transform)
        {
            SetColliderEnabledRecursively(item.gameObject, enabled);
        }
    }

    /// <summary>
    /// Находит ближайший достижимый соседний блок рядом с position
    /// </summary>
    /// <param name="position">The position of the object</param>
    /// <param name="characterPosition">The position of the character looking for a path</param>
    /// <param name="weight">The character weight used for the path search</param>
    /// <param name="allowDiagonal">True, if diagonal blocks are allowed</param>
    /// <returns>The nearest grid position</returns>
    public static Vector3 GetNearestNeighbour(Vector3 position, Vector3 characterPosition, BaseCharacterWeight weight, bool allowDiagonal = true)
    {
        // Snapping first makes the neighbour offsets land on whole cells.
        position = GetGridPosition(position);

        // There are always four edge neighbours, plus four diagonals when allowDiagonal is true;
        // the array length drives the loop below.
        Vector3[] offsets = null;

        // Define the offset vectors
        if (allowDiagonal)
        {
            offsets = new Vector3[8];
        }
        else
        {
            offsets = new Vector3[4];
        }

        // The y component cancels the snapped height, so every test position lies at y = 0. For
        // example, position (3.4, 1.7, 5.6) snaps to (3, 2, 6), and offset (1, -2, 0) gives (4, 0,
        // 6).
        offsets[0] = new Vector3(1, -position.y, 0);
        offsets[1] = new Vector3(-1, -position.y, 0);
        offsets[2] = new Vector3(0, -position.y, 1);
        offsets[3] = new Vector3(0, -position.y, -1);

        if (allowDiagonal)
        {
            offsets[4] = new Vector3(1, -position.y, 1);
            offsets[5] = new Vector3(-1, -position.y, 1);
            offsets[6] = new Vector3(1, -position.y, -1);
            offsets[7] = new Vector3(-1, -position.y, -1);
        }

        // If no neighbour yields a valid path, the snapped position itself is returned.
        Vector3 result = position;
        // Path length counts grid points; the strict < below keeps the earliest offset when
        // lengths tie.
        int shortestPath = int.MaxValue;

        // Calculate path lengths and aggregate the shortest path
        for (int i = 0; i < offsets.Length; i++)
        {
            // Skip blocked test positions
            Vector3 testPosition = position + offsets[i];
            if (!AStar.Instance.IsPositionBlocked(testPosition))
            {
                // Get the path
                IntVector2[] path = AStar.GetPath(characterPosition, testPosition, weight, false);
                // A character already standing on the neighbour gets that neighbour at once,
                // whatever the path length.
                if (characterPosition == testPosition)
                {
                    return testPosition;
                }

                // A path counts only if it is non-empty and ends on the test cell. IntVector2.y is
                // compared with the world z, so a path that stops short of the target is ignored.
                if (path.Length > 0 && path.Length < shortestPath && path[path.Length - 1].x == (int)testPosition.x && path[path.Length - 1].y == (int)testPosition.z)
                {
                    shortestPath = path.Length;
                    result = testPosition;
                }
            }
        }

        // Return found neighbour
        return result;
    }

    /// <summary>
    /// Получает дочерний элемент для родителя
    /// </summary>
    public static Transform GetChildRecursively(Transform parent, string name)
    {
        // Depth-first search in child order: each child is compared before its own subtree, and
        // the first match is returned. Returns null when no descendant has the name; the parent
        // itself is never checked.
        for (int i = 0; i < parent.GetChildCount(); i++)
        {
            Transform child = parent.GetChild(i);

            if (child.name == name)
            {
                return child;
            }

            Transform result = GetChildRecursively(child, name);

            if (result != null && result.name == name)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// Находит ближайший игровой объект с тегом
    /// </summary>
    public static GameObject FindNearestGameObjectWithTag(Vector3 origin, string tag)
    {
        // A null predicate skips the component check, so every object with the tag is a candidate.
        return FindNearestGameObjectWithTag<MonoBehaviour>(origin, tag, null);
    }

    /// <summary>
    /// Находит ближайший игровой объект с тегом
    /// </summary>
    public static GameObject FindNearestGameObjectWithTag<T>(Vector3 origin, string tag, System.Predicate<T> match) where T : MonoBehaviour
    {
        // FindGameObjectsWithTag returns only active objects.
        GameObject[] objects = GameObject.FindGameObjectsWithTag(tag);
        // Starting at infinity lets the first accepted object win. The result stays null when no
        // object qualifies.
        float smallestDistance = float.PositiveInfinity;
        GameObject result = null;

        foreach (GameObject obj in objects)
        {
            float distance = Vector3.Distance(origin, obj.transform.position);

            // Handle GameObjects without the component T
            if (match != null && obj.GetComponent<T>() == null)
            {
                // With a predicate, objects lacking a T component are logged and skipped, even
                // when they are the closest.
                Debug.LogWarning(obj.name + " does not have component " + typeof(T).ToString() + " in search for tag '" + tag + "'");
                continue;
            }

            // The strict < keeps the first of several equally distant objects. The predicate runs
            // only for objects closer than the current best.
            if (distance < smallestDistance
                && (match == null || match(obj.GetComponent<T>())))
            {
                smallestDistance = distance;
                result = obj;
            }
        }

        return result;
    }
}
