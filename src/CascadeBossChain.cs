/*
 * Spaces the chain links evenly on a straight line from the grandparent transform to the head,
 * every frame and also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CascadeBossChain : MonoBehaviour
{
    [SerializeField] private Transform head;
    [SerializeField] private Transform[] chainLinks;

    private Transform anchor;

    protected void Awake()
    {
        anchor = transform.parent.parent;
    }

    protected void Update()
    {
        if (anchor == null) return;

        int length = chainLinks.Length;
        for (int i = 0; i < length; i++)
        {
            Transform link = chainLinks[i];
            // With 5 links, t is 0, 0.25, 0.5, 0.75 and 1.
            float t = (float)i / (length - 1);
            link.position = Vector3.Lerp(anchor.position, head.position, t);
        }
    }
}
