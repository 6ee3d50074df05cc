using UnityEngine;

/// <summary>
/// A door blocker. It is opened by moving it far away instead of destroying it.
/// </summary>
public class UnlockableDoor : MonoBehaviour
{
    public string type;
    public GameObject lockedSprite;
    public GameObject unlockedSprite;
    private Vector3 lockedIconPosition = new Vector3(0.3f, 0.3f, 0f);
    private GameObject lockedSpriteRef;
    private bool locked = true;
    // Start is called before the first frame update
    void Start()
    {
        lockedSpriteRef = Instantiate(lockedSprite, transform.position + lockedIconPosition, lockedSprite.transform.rotation);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void unlockDoor()
    {
        locked = false;
        Destroy(lockedSpriteRef);
        // The unlocked icon is placed where the locked one was.
        Instantiate(unlockedSprite, transform.position + lockedIconPosition, unlockedSprite.transform.rotation);
        // Moving the blocker far away in x and y, the plane that 2D physics works in, takes it out of
        // the player's way while the object still exists.
        transform.position = new Vector3(-1000f, -1000f, 0f);
    }

    public bool getLocked()
    {
        return locked;
    }
}
