/*
 * Small helpers used across the game: sprites from atlases (by names or by a TextureManager
 * record), object cloning and component copying, layers, transparent shaders, finding a child by
 * name at any depth, and the angle of a 2D direction.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// Shows the sprite of the TextureManager record textureID; 0 or an unknown record clears it.
    /// </summary>
    public static void ChangeAtlasSprite(UISprite sprite, int textureID)
    {
        TextureManagerDBF data = null;
        if (textureID != 0)
        {
            data = GameDataDB.TextureManagerDB.GetData(textureID);
        }

        if (data == null)
        {
            ChangeAtlasSprite(sprite, null, null);
        }
        else
        {
            ChangeAtlasSprite(sprite, data.AtlasName, data.TextureName);
        }
    }

    /// <summary>
    /// Shows spriteName of atlas atlasName; with no sprite name the sprite named like the atlas.
    /// An empty atlas name, or "-1", clears the sprite.
    /// </summary>
    public static void ChangeAtlasSprite(UISprite sprite, string atlasName, string spriteName)
    {
        if (sprite == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(atlasName) || atlasName == "-1")
        {
            sprite.atlas = null;
            sprite.spriteName = string.Empty;
            return;
        }

        sprite.atlas = ResourceManager.Instance.GetAtlas(atlasName, true);
        sprite.spriteName = spriteName != null ? spriteName : atlasName;
    }

    /// <summary>
    /// A copy of obj, or null when obj is null.
    /// </summary>
    public static GameObject CloneObj(GameObject obj)
    {
        if (obj == null)
        {
            return null;
        }
        return UnityEngine.Object.Instantiate(obj) as GameObject;
    }

    /// <summary>
    /// Removes obj's component of type T at once, if it has one.
    /// </summary>
    public static void DestroyComponent<T>(GameObject obj) where T : Component
    {
        T component = obj.GetComponent<T>();
        if (component != null)
        {
            UnityEngine.Object.DestroyImmediate(component);
        }
    }

    /// <summary>
    /// Adds to target a component of original's type with original's public field values.
    /// </summary>
    public static void CopyComponent(Component original, GameObject target)
    {
        if (original == null)
        {
            return;
        }

        Type type = original.GetType();
        Component copy = target.AddComponent(type);
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            field.SetValue(copy, field.GetValue(original));
        }
    }

    /// <summary>
    /// Puts root and everything under it on layer.
    /// </summary>
    public static void SetLayerRecursively(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root)
        {
            SetLayerRecursively(child, layer);
        }
    }

    /// <summary>
    /// Switches every material of the renderers to the transparent diffuse shader.
    /// </summary>
    public static void ChangeTransparentShader(Renderer[] renderers)
    {
        Shader shader = Shader.Find("Transparent/Diffuse");
        foreach (Renderer renderer in renderers)
        {
            foreach (Material material in renderer.materials)
            {
                material.shader = shader;
            }
        }
    }

    /// <summary>
    /// The first object named name under root, at any depth, or null.
    /// </summary>
    public static Transform Find(Transform root, string name)
    {
        foreach (Transform child in root)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = Find(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The angle of dir in whole degrees, counter-clockwise from +x, 0 to 359.
    /// </summary>
    public static int VectorToAngle(Vector2 dir)
    {
        int angle = Mathf.RoundToInt((float)Math.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        if (angle < 0)
        {
            angle += 360;
        }
        return angle % 360;
    }
}
