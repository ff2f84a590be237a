// Stands in for the Unity engine's UnityEngine.AssetBundle (no bundles are shipped: each loads a blank main asset of its folder's kind).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        Object main;

        public Object mainAsset { get { return main; } }
        public void Unload(bool unloadAllLoadedObjects) { }

        public static AssetBundle CreateFromFile(string path)
        {
            string[] parts = path.Replace('\\', '/').Split('/');
            string folder = parts.Length > 1 ? parts[parts.Length - 2].ToLowerInvariant() : "";
            string name = Resources.LastPart(path);
            AssetBundle bundle = new AssetBundle();
            bundle.name = name;
            bundle.main = BlankAsset(folder, name, path);
            return bundle;
        }

        static Object BlankAsset(string folder, string name, string path)
        {
            switch (folder)
            {
                case "music":
                case "sound":
                case "os":
                    return Resources.Blank(name, typeof(AudioClip));
                case "texture":
                    return Resources.Blank(name, typeof(Texture2D));
                case "material":
                    return Resources.Blank(name, typeof(Material));
                case "actdata":
                    Type act = EngineLoop.FindType("ActData");
                    if (act != null && File.Exists(Path.ChangeExtension(path, ".json")))
                    {
                        // an act shipped as data beside where its bundle would be (<name>.json): its fields, enums by name
                        JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
                        options.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
                        Object shipped = (Object)JsonSerializer.Deserialize(File.ReadAllText(Path.ChangeExtension(path, ".json")), act, options);
                        shipped.name = name;
                        return shipped;
                    }
                    return act != null && typeof(Object).IsAssignableFrom(act) ? Resources.Blank(name, act) : Resources.Blank(name, typeof(GameObject));
                case "atlas":
                    return Resources.BlankPrefab(name, Component("UIAtlas"));
                case "character":
                    // a model: its skinned mesh on a child, as a model's parts are
                    GameObject body = Resources.BlankPrefab(name, null);
                    EngineLoop.MakeBlankChild(body, name).AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
                    body.AddComponent<Animation>();
                    return body;
                case "gui":
                    return Resources.BlankPrefab(name, Component(name), View(path));
                case "fight":
                    return Shape(Resources.BlankPrefab(name, null), path);
                default:
                    return Resources.BlankPrefab(name, null);
            }
        }

        // The screen's view shipped beside where its bundle would be (<name>.json), or null: each key
        // "field": n gives a list field n blank elements, and "field/child": "Class" puts a child of
        // that name with that component under each element of the field; "field.member": value sets a
        // plain field of the field's component.
        static Dictionary<string, JsonElement> View(string path)
        {
            string file = Path.ChangeExtension(path, ".json");
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : null;
        }

        // A battle shape (a skill's reach or area) shipped beside where its bundle would be (<name>.json):
        // "boxes": [[x, z], ...] puts a box collider at each offset, in world units, from the shape's origin.
        static GameObject Shape(GameObject go, string path)
        {
            string file = Path.ChangeExtension(path, ".json");
            if (!File.Exists(file)) return go;
            float[][] boxes = JsonSerializer.Deserialize<Dictionary<string, float[][]>>(File.ReadAllText(file))["boxes"];
            for (int i = 0; i < boxes.Length; i++)
            {
                GameObject box = EngineLoop.MakeBlankChild(go, "Box" + (i + 1));
                box.transform.localPosition = new Vector3(boxes[i][0], 0f, boxes[i][1]);
                box.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
            }
            return go;
        }

        static Type Component(string className)
        {
            Type t = EngineLoop.FindType(className);
            return t != null && EngineLoop.CanMakeBlank(t) ? t : null;
        }
    }
}
