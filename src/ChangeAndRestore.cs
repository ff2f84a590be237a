/*
 * Base for temporary changes: Save sets the duration, resets the elapsed time and activates the
 * object. Update adds frame time and, once that reaches the duration, calls Restore and destroys
 * this component.
 */
using UnityEngine;

/// <summary>
/// 修改某个对象，并还原
/// 加入附件的方式
/// </summary>
public abstract class ChangeAndRestore : MonoBehaviour
{
    float existTime = 0.0f;
    float detalTimes = 0.0f;
    public abstract void Restore();

    public virtual bool Save( float t )
    {
        if( t <= 0.0f )
            return false;
        existTime = t;
        detalTimes = 0.0f;
        gameObject.SetActive(true);
        return true;
    }

    public void Update()
    {
        detalTimes += Time.deltaTime;
        if( detalTimes >= existTime )
        {
            Restore();
            DestroyObject( this );
        }
    }
}
