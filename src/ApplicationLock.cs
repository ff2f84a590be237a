/*
 * Creates a named system mutex when the component awakes and keeps it in a field.
 */
using System.Threading;
using UnityEngine;

public class ApplicationLock : MonoBehaviour
{
    private Mutex mut;
    void Awake()
    {
        mut = new Mutex(false, "EOA4_Game");
    }
}
