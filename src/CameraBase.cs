/*
 * Singleton base whose Open and Close enable or disable its camera and the behaviour together.
 */
using UnityEngine;

public class CameraBase<T>:SingletonBehaviour<T> where T:SingletonBehaviour<T>
{
    public virtual void Close()
    {
        camera.enabled = false;
        this.enabled = false;
    }
    public virtual void Open()
    {
        camera.enabled = true;
        this.enabled = true;
    }
}
