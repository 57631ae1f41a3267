/*
 * Moves a benefit 5 units per frame toward a point 7.5 units above the target while playing, with
 * its BoxCollider off so it cannot trigger on the way. Arriving credits it to the player through
 * ColliderWithBenefit, and drifting over 100 units away horizontally drops it. Either way, reset
 * hides it, restores its local position and collider, and removes this component.
 */
using UnityEngine;

public class MagnetByOtherObject : MonoBehaviour
{
    public Transform target;
    public Vector3 originLocalPos;
    private float speed = 5.0f;
    private Vector3 deltapos = new Vector3(0,7.5f,0);
    // Use this for initialization
    void Start()
    {
        originLocalPos = gameObject.transform.localPosition;
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(!GameManager.instance.IsPlaying())
            return;
        Vector3 direction = (target.position + deltapos - gameObject.transform.position).normalized;
        gameObject.transform.position = gameObject.transform.position + direction * speed;
        // The differences are signed, so any position left of target x + 8 and below target y +
        // 7.5 counts as arrived.
        if((gameObject.transform.position.x - target.position.x  < 8.0f) && (gameObject.transform.position.y - target.position.y < deltapos.y)) {
            reset();
            PlayerLogic.instance.ColliderWithBenefit(gameObject.collider, false);
        }else if(Mathf.Abs(gameObject.transform.position.x - target.position.x) > 100.0f) {
            reset();
        }
    }
    
    private void reset() {
        gameObject.SetActive(false);
        gameObject.transform.localPosition = originLocalPos;
        gameObject.GetComponent<BoxCollider>().enabled = true;
        Destroy(this);
    }
}
