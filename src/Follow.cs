using UnityEngine;

//make object stick to another obj as child
[ExecuteInEditMode]
public class Follow : MonoBehaviour
{
    public Transform target; // enemy
    public Vector3 offset; //where now
   

    /// <summary>
    /// LateUpdate runs after the target has moved this frame. With no target the object stays where
    /// it is. ExecuteInEditMode shows the offset in the editor too.
    /// </summary>
    private void LateUpdate()
    {
        if (target)
        {
            transform.position = target.position + offset;
        }
          
    }

  
}
