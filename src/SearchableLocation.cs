/*
 * Holds one search spot's item data and searched flag, and shows an icon above the spot until it
 * is searched.
 */
using UnityEngine;

public class SearchableLocation : MonoBehaviour
{
    public GameObject itemToFind;
    bool searched;
    public GameObject searchedIcon;
    private Vector3 searchedIconPosition = new Vector3(0.35f, 0.6f, 0f);
    public GameObject searchedIconRef;
    public string itemText;
    
    // type
    public string itemType;
    // value
    public string itemValue;
    // Start is called before the first frame update
    void Start()
    {
        // The icon is a separate object placed at the offset from this spot, so becomeSearched has
        // to destroy it through this reference.
        searchedIconRef = Instantiate(searchedIcon, transform.position + searchedIconPosition, searchedIcon.transform.rotation);
    }

    public void becomeSearched()
    {
        Destroy(searchedIconRef);
        searched = true;
    }

    public string getItem()
    {
        return itemToFind.name;
    }

    public void Die()
    {
        // Destroy(this) removes only this component; the GameObject and its other components stay
        // in the scene.
        Destroy(this);
    }

    public bool getSearched()
    {
        return searched;
    }
}
