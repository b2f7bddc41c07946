using UnityEngine;

/// <summary>
/// Per-character component placed under the selection carousel; CharacterPanel sets isLock from
/// saved data on every refresh.
/// </summary>
public class Character : MonoBehaviour
{
    [HideInInspector]
    public bool isLock = false;
    public string id = "001";
    public string name = "Character";
    public string priceFormat = string.Empty;
	// Use this for initialization
	void Awake ()
    {
        UpdateCharacter();
	}

	// Update is called once per frame
	void Update ()
    {
        if (isLock)
            return;
 
    }

    public void SpeedUp()
    {

    }

    public void UpdateCharacter()
    {
        
    }
}
