/*
 * Inverts GL face culling while its camera renders, then restores it.
 */
using UnityEngine;

public class InvertCullingScript : MonoBehaviour
{
  public void OnPreRender()
  {
    GL.invertCulling = true;
  }

  public void OnPostRender()
  {
    GL.invertCulling = false;
  }
}
