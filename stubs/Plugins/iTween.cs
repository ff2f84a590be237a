// Stands in for the iTween tweening plug-in (with the game's own MoveToEnd/StopToEnd); each tween lands on its final value at once.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutExpo,
        linear
    }

    // Key/value pairs into a table of tween arguments.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    // A 1x1 texture of one colour, for full-screen fades.
    public static Texture2D CameraTexture(Color color)
    {
        Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false, false);
        texture.SetPixels32(new Color32[] { color });
        texture.Apply();
        return texture;
    }

    // Sets the alpha of every material colour on the object and its children.
    public static void FadeTo(GameObject target, float alpha, float time)
    {
        foreach (Renderer r in target.GetComponentsInChildren<Renderer>())
        {
            foreach (Material m in r.materials)
            {
                Color c = m.color;
                c.a = alpha;
                m.color = c;
            }
        }
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        object position = args["position"];
        if (position != null)
        {
            Vector3 to = position is Transform ? ((Transform)position).position : (Vector3)position;
            if (IsLocal(args))
                t.localPosition = to;
            else
                t.position = to;
        }
        object lookTarget = args["looktarget"];
        if (lookTarget is Transform)
            t.LookAt((Transform)lookTarget);
        else if (lookTarget is Vector3)
            t.LookAt((Vector3)lookTarget);
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        target.transform.Translate((Vector3)args["amount"], SpaceOf(args));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        object rotation = args["rotation"];
        Vector3 to = rotation is Transform ? ((Transform)rotation).eulerAngles : (Vector3)rotation;
        if (IsLocal(args))
            target.transform.localEulerAngles = to;
        else
            target.transform.eulerAngles = to;
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        target.transform.eulerAngles = rotation;
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        target.transform.Rotate((Vector3)args["amount"], SpaceOf(args));
    }

    // A shake ends where it started, so the object is left in place.
    public static void ShakePosition(GameObject target, Hashtable args) { }

    public static void ShakePosition(GameObject target, Vector3 amount, float time) { }

    // Sends the end value to the "onupdate" method of the target.
    public static void ValueTo(GameObject target, Hashtable args)
    {
        string onUpdate = args["onupdate"] as string;
        if (onUpdate != null)
            target.SendMessage(onUpdate, args["to"], SendMessageOptions.DontRequireReceiver);
    }

    // Tweens finish as they start, so none is ever left running to stop or to finish early.
    public static void Stop(GameObject target) { }

    public static void StopToEnd(GameObject target) { }

    public static void MoveToEnd(GameObject gameObject, string type) { }

    static bool IsLocal(Hashtable args)
    {
        return args["islocal"] is bool && (bool)args["islocal"];
    }

    static Space SpaceOf(Hashtable args)
    {
        return args["space"] is Space ? (Space)args["space"] : Space.Self;
    }
}
