/*
 * Reads movement input, drives the body and its animator, and passes each trigger and collision to
 * GameController. Search spots and door blockers are recognised by their names, and the digit at
 * the end of a name is used as the index into the controller's arrays.
 */
using UnityEngine;
using TMPro;

public class Player : MonoBehaviour
{
    private float moveSpeed = 3f;
    public Rigidbody2D rb;
    public Animator animator;
    private Vector2 movement;
    public TextMeshProUGUI hintText;

    bool canSearch;
    GameObject searchObject;
    // Update is called once per frame
    void Update()
    {
        // input
        movement.x = Input.GetAxis("Horizontal");
        movement.y = Input.GetAxis("Vertical");

        animator.SetFloat("Horizontal", movement.x);
        animator.SetFloat("Vertical", movement.y);
        // Speed is the squared length of the input, so full diagonal input gives 2.
        animator.SetFloat("Speed", movement.sqrMagnitude);

        // Search
        if (canSearch)
        {
            // E works only while the player is inside the trigger of a spot that was not yet
            // searched.
            if (Input.GetKeyDown("e"))
            {
                if (searchObject != null)
                {
                    Search(searchObject);
                }
            }
        }


    }

    /// <summary>
    /// The input is not normalized, so full diagonal input covers about 1.41 times the distance of
    /// straight movement.
    /// </summary>
    private void FixedUpdate()
    {
        //movement
        rb.MovePosition(rb.position + movement * moveSpeed * Time.fixedDeltaTime);
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        // get game controller
        GameController gameController = GameController.Instance;

        // When player gets close to searchable areas
        if (collision.gameObject.name.Contains("SearchableLocation"))
        {
            // The last character is the index, so "SearchableLocation3" gives 3; a name that does
            // not end in a digit makes int.Parse throw.
            char [] arr = collision.name.ToCharArray();
            char index = arr[arr.Length-1];
            
            // if loctation has not been searched yet
            if (gameController.LocationAlreadySearched(int.Parse(index.ToString())) == false)
            {
                hintText.SetText("Press E to search");
                canSearch = true;
                searchObject = collision.gameObject;
            }
        }

        // PICKUP ITEMS
        if (collision.name == "sewer_key")
        {
            // The key is matched by its exact name and destroyed once picked up, so it cannot be
            // collected twice.
            gameController.AddKeyItem(collision.name);
            Destroy(collision.gameObject);
        }
        
        // WINNER
        if (collision.tag == "Finish")
        {
            // PlayerWins decides whether this counts as a win or sends the player back to spawn.
            gameController.PlayerWins();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameController gameController = GameController.Instance;
        if (collision.gameObject.name.Contains("doorblock"))
        {
            char [] arr = collision.gameObject.name.ToCharArray();
            // The door index also comes from the last character of the name.
            int door_index = int.Parse(arr[arr.Length-1].ToString());
        
            // door 1 (not apart of code lock)
            if (gameController.SewerKey() && door_index == 0)
            {
                // Door 0 needs only the key; any other index also needs the complete combination.
                gameController.UnlockDoor(door_index);
            // door 2 (has code lock puzzle)
            } 
            else if (gameController.SewerKey() && door_index != 0 && gameController.CodeComplete())
            {
                gameController.UnlockDoor(door_index);
            }
            else {
                // The key hint also shows when the key is held but the combination is incomplete.
                hintText.SetText("Search dirty sewers to find the key...");
            }
        }

        // ghost thing, reset player
        if (collision.gameObject.tag == "Enemy")
        {
            // Touching anything tagged Enemy sends the player back to spawn.
            gameController.PlayerReset("You touched a ghost...\nYou were so scared that you ran back to the entrance!\n" +
            "Luckily for you... the door(s) are still open!");
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // hints
        if (collision.gameObject.name.Contains("doorblock"))
        {
            hintText.SetText("");
        }
    }
    private void OnTriggerExit2D(Collider2D collision) 
    {
        if (collision.gameObject.name.Contains("SearchableLocation"))
        {
            hintText.SetText("");
            // Leaving the trigger clears the target, so E cannot search from a distance.
            canSearch = false;
            searchObject = null;
        }    
    }

    private void Search(GameObject obj)
    {
        // The name is turned into a digit again here and passed on to Loot as a character.
        char [] arr = obj.name.ToCharArray();
        char index = arr[arr.Length-1];
        GameController gameController = GameController.Instance;
        gameController.Loot(index);
        hintText.SetText("");
        canSearch = false;
        searchObject = null;
    }
}
