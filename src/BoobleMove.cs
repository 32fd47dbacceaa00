/*
 * Moves its object upward in local space every frame. Once it reaches local height 200, it spawns
 * a single copy placed directly below itself, so the moving strip appears continuous. The original
 * destroys itself at local height 700.
 */
using UnityEngine;

public class BoobleMove : MonoBehaviour
{
    Transform root;

    bool _clone;

    [SerializeField]
    float _speedMove = 10;
	// Use this for initialization
	void Start ()
    {
        root = transform.parent.root;
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 pos = transform.localPosition;
        pos.y += _speedMove * Time.deltaTime;
        
        transform.localPosition = pos;

        // _clone is set after the first copy, so each object spawns at most one copy.
        if(pos.y >= 200 && !_clone)
        {
            GameObject go = Instantiate(this.gameObject);
            if(go != null)
            {
                _clone = true;
                go.AddComponent<BoxCollider>();
                // A BoxCollider is added only to read the copy's world height from its bounds and
                // is then removed. The copy is shifted down by that height so it sits just below
                // the original.
                float high = go.GetComponent<BoxCollider>().bounds.size.y;
                Destroy(go.GetComponent<BoxCollider>());
                if (root != null)
                {
                    go.transform.parent = root;
                }
                go.transform.position = new Vector3(transform.position.x, transform.position.y - high, transform.position.z);
            }
        }

        // The copy was made 200 units lower, so it keeps the strip covered while this object moves
        // out of range.
        if(pos.y >= 700)
        {
            Destroy(gameObject);
        }
	}
}
