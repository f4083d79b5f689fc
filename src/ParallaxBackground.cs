using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ParallaxBackground : MonoBehaviour {
    [SerializeField] private float parallaxEffect;
    [SerializeField] private float yMoveScale;
    private Camera cam;
    private Transform camTr;
    private float spriteLength;
    private Vector3 startPos;

    private Vector3 newPos;

    protected void Start() {
        // The camera must be on this object or a parent.
        cam = GetComponentInParent<Camera>();
        camTr = cam.transform;
        startPos = transform.position;
        spriteLength = GetComponent<SpriteRenderer>().bounds.size.x;
        newPos = transform.position;
    }

    protected void Update() {
        var camX = camTr.position.x;
        // camXRelativeToLayer is where the camera sits relative to this layer. dist moves the
        // layer by parallaxEffect of the camera's x, so 1 follows the camera and 0 stays fixed.
        var camXRelativeToLayer = camX * (1 - parallaxEffect);
        var dist = camX * parallaxEffect;

        var y = (camTr.position.y - cam.orthographicSize / 2) * yMoveScale;

        newPos.x = startPos.x + dist;
        newPos.y = startPos.y + y;
        transform.position = newPos;

        // Once the camera passes a full sprite length from the start, the start shifts one length
        // that way so the background repeats.
        if (camXRelativeToLayer > startPos.x + spriteLength) {
            startPos.x += spriteLength;
        }
        else if (camXRelativeToLayer < startPos.x - spriteLength) {
            startPos.x -= spriteLength;
        }
    }
}
