/*
 * Base for anything drawn as a Unity mesh: addToGame builds a fresh GameObject with a renderer and
 * a filter and sets isAddedToGame, and removeFromGame tears them down only while that flag is set.
 */
using UnityEngine;

public abstract class GameMesh
{
    protected GameObject gameObject;
    protected MeshRenderer renderer;
    protected MeshFilter filter;
    protected bool isAddedToGame = false;
    /// <summary>
    /// GamePolygon hands this depth to Triangulation.triangulateForDisplay.
    /// </summary>
    protected float z = 0f;

    protected GameMesh() { }

    public virtual void addToGame()
    {
        this.isAddedToGame = true;
        this.gameObject = new GameObject();
        this.renderer = this.gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
        this.filter = this.gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
    }

    public virtual void removeFromGame()
    {
        if (this.isAddedToGame)
        {
            UnityEngine.Object.Destroy(this.filter.sharedMesh);
            UnityEngine.Object.Destroy(this.gameObject);
            this.isAddedToGame = false;
        }
    }
}
