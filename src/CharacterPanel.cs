/*
 * A horizontally scrolling character picker with its shop and unlock logic. Awake clones each
 * prefab under one anchor, charGap apart, and records for each one the anchor position that brings
 * it to the centre. Update turns presses and drags into anchor movement with inertia, pulls the
 * row back at either end, snaps to the selected point, and moves the selection one step once the
 * anchor drifts far enough. When the selection changes, the centred character is swapped with a
 * placeholder transform and tweened forward and enlarged. ChangeUIState redraws the labels and
 * buttons, and the buy, restore and ad handlers change unlock or coin state before calling it
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharacterPanel : MonoBehaviour
{
    /// <summary>
    /// List order sets the carousel order; an index into this list is also used for players, points
    /// and charactersTran.
    /// </summary>
    public List<Character> playerPrefabs;
    public Transform characterAnchor;

    private Vector3 getMousePos;
    public Light characterLight;
    public UILabel characterName; 

    public GameObject playButton;

    public GameObject priceObj;
    public UILabel priceLabel;
    public GameObject playIcon;

    public UILabel countLabel;

    public GameObject unLockEffect;

    public GameObject purchseButton;
    public GameObject adsButton;

    /// <summary>
    /// players, points and charactersTran run parallel to playerPrefabs; indexSelect is the chosen
    /// slot and latestIndexSelect is the slot currently shown enlarged.
    /// </summary>
    private List<Character> players;
    private List<Vector3> points;
    private int indexSelect;
    private int latestIndexSelect;
    void Awake()
    {
        players = new List<Character>();
        points = new List<Vector3>();
        // Only allocated here; OnEnable fills it with the real character transforms.
        charactersTran = new Transform[playerPrefabs.Count];

        characterAnchor.localPosition = new Vector3(0.0f, -0.2f, -0.8f);
        for (int i = 0; i < playerPrefabs.Count; i++)
        {
            Character c = Instantiate(playerPrefabs[i]);
            c.transform.parent = characterAnchor;
            // With charGap 0.7, character 2 sits at local x 1.4 and its point has x -1.4, so
            // moving the anchor to that point shifts character 2 to where character 0 started.
            c.transform.localPosition = new Vector3(i * charGap, 0.0f, 0.0f);
            points.Add(new Vector3(-i * charGap, -0.2f, -0.8f));
            players.Add(c);

            // If no id matches the current character, indexSelect keeps its default of 0.
            if (GameManager.mCurrentCharId.Equals(c.id))
                indexSelect = i;
        }
        // Empty transform that takes the centred character's slot in charactersTran, so Update can
        // tell when the selection has changed.
        centerCharacterTranReplacement = new GameObject("centerCharacterTranReplacement").transform;
        centerCharacterTranReplacement.parent = characterAnchor;
        centerCharacterTran = null;

        // Leftmost allowed anchor x, negated; for 5 prefabs this is 4 * 0.7 = 2.8.
        allCharactersShowLength = (playerPrefabs.Count - 1) * charGap;

        // Plane at z = 0 facing forward; drag rays are intersected with it to get world positions.
        touchPlane = new Plane(Vector3.forward, Vector3.zero);
    }

    void OnEnable()
    {
        unLockEffect.SetActive(false);
        characterLight.gameObject.SetActive(true);
        characterAnchor.gameObject.SetActive(true);

        // Every time the panel opens, only the current character is enlarged to 1.2 with its
        // Animator on; all others go to 0.6 with it off. Each character needs a child named "mesh"
        // with an Animator, or this throws.
        for (int i = 0; i < players.Count; i++)
        {
            if (GameManager.mCurrentCharId.Equals(players[i].id))
            {   
                indexSelect = i;
                players[i].gameObject.transform.localScale = Vector3.one * 1.2f;
                players[i].gameObject.transform.Find("mesh").GetComponent<Animator>().enabled = true;
            }
            else
            {
                players[i].gameObject.transform.localScale = Vector3.one * 0.6f;
                players[i].gameObject.transform.Find("mesh").GetComponent<Animator>().enabled = false;
            }

            // Refilling from the real transforms undoes any placeholder swap left from the last
            // time the panel was open.
            charactersTran[i] = players[i].gameObject.transform;
        }

        characterAnchor.position = points[indexSelect];
        latestIndexSelect = indexSelect;
        centerCharacterTran = charactersTran[indexSelect];
        // The placeholder starts in the selected slot, so the first Update sees no selection
        // change and does not tween.
        centerCharacterTranReplacement.localPosition = points[indexSelect];

        UpdateCharacters();

        ChangeUIState();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        SDKManager.Instance.HideBanner();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateCharacters()
    {
        for (int i = 0; i < players.Count; i++)
        {
            Character c = players[i];
            // A purchased entry is recognised by its string form "True", which is what a boolean
            // true gives.
            if (GameManager.Instance.characterData[c.id].ToString().Equals("True")) //Purchased
                c.isLock = false;
            else
                c.isLock = true;     

            c.UpdateCharacter();
        }
    }

    void OnDisable()
    {
        if (characterLight != null)
            characterLight.gameObject.SetActive(false);

        if (unLockEffect != null)
            unLockEffect.SetActive(false);

        if (characterAnchor != null)
            characterAnchor.gameObject.SetActive(false);

        // Stops the pending timer from PurchaseOK so it cannot fire after the panel is hidden.
        CancelInvoke("SetDisableEffect");
    }

    void Update()
    {
        // A press that starts over an NGUI element locks scrolling, so button taps do not drag the
        // carousel.
        if (Input.GetMouseButtonDown(0) && UICamera.hoveredObject != null)
            lockInput = true;

        // On release the lock is cleared and the rest of this frame is skipped.
        if (!Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            if (lockInput)
            {
                lockInput = false;
                return;
            }
        }

        if (!lockInput)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mouseRay = mUICamera.ScreenPointToRay(Input.mousePosition);
                touchPlane.Raycast(mouseRay, out hitDist);
                worldPosition = mouseRay.GetPoint(hitDist);
                startPos = worldPosition;
                targetPos = characterAnchor.position;
                rootPos = characterAnchor.position;
                dragging = true;
            }

            if (Input.GetMouseButton(0))
            {
                mouseRay = mUICamera.ScreenPointToRay(Input.mousePosition);
                touchPlane.Raycast(mouseRay, out hitDist);
                worldPosition = mouseRay.GetPoint(hitDist);
                offsetPos = worldPosition - startPos;
                // The pointer's movement since the last frame is added to targetPos. rootPos.x
                // then moves half the remaining gap each frame, so the anchor trails the pointer.
                // Only x changes.
                targetPos = targetPos + offsetPos;
                startPos = worldPosition;
                rootPos.x = Mathf.Lerp(rootPos.x, targetPos.x, 0.5f);
                characterAnchor.position = rootPos;
            }

            if (Input.GetMouseButtonUp(0))
            {
                mouseRay = mUICamera.ScreenPointToRay(Input.mousePosition);
                touchPlane.Raycast(mouseRay, out hitDist);
                worldPosition = mouseRay.GetPoint(hitDist);
                offsetPos = worldPosition - startPos;
                targetPos = targetPos + offsetPos;
                startPos = worldPosition;

                // Lerp with t = 1 returns targetPos.x, so speedX is the gap still left. For
                // example, a gap of -0.25 gives moreZero false and speedX clamped to 0.1.
                speedX = Mathf.Lerp(rootPos.x, targetPos.x, 1.0f) - rootPos.x;
                moreZero = speedX > 0.0f;
                speedX = Mathf.Abs(speedX);
                speedX = speedX >= 0.1f ? 0.1f : speedX;

                dragging = false;
            }
        }

        if (!dragging)
        {
            rootPos = characterAnchor.position;
            if (speedX > 0.0f)
            {
                rootPos.x = rootPos.x + (moreZero == false ? -speedX : speedX);
                characterAnchor.position = rootPos;
                // Inertia drops by 0.2 per second, so the maximum 0.1 runs out after about half a
                // second.
                speedX = speedX - Time.deltaTime * 0.2f;
            }

            // Past the first character (x > 0) or the last one, inertia is cancelled and the
            // anchor closes half the overshoot each frame.
            if (rootPos.x > 0.0f)
            {
                speedX = 0.0f;
                rootPos.x = Mathf.Lerp(rootPos.x, 0.0f, 0.5f);
                characterAnchor.position = rootPos;
            }
            else if (rootPos.x < -allCharactersShowLength)
            {
                speedX = 0.0f;
                rootPos.x = Mathf.Lerp(rootPos.x, -allCharactersShowLength, 0.5f);
                characterAnchor.position = rootPos;
            }
        }

        if (!dragging && Mathf.Abs(speedX) < 0.01f)
        {
            // Once inertia is nearly spent, the anchor eases toward the selected point.
            characterAnchor.position = Vector3.Lerp(characterAnchor.position, points[indexSelect], 10.0f * Time.deltaTime);
        }

        // Picks the point whose x is closest to zero; the strict comparison keeps the first of
        // equal candidates.
        if (indexSelect < 0)
        {
            float min = float.MaxValue;
            for (int i = 0, imax = points.Count; i < imax; i++)
            {
                minXTmp = Mathf.Abs(points[i].x);
                if (min > minXTmp && min - minXTmp > float.Epsilon)
                {
                    min = minXTmp;
                    indexSelect = i;
                }
            }
        }
        else
        {
            // The threshold is 0.6 * 0.7 = 0.42. Moving right past it selects the previous (lower)
            // index and moving left selects the next one. Returning here leaves the swap to the
            // next frame.
            if (indexSelect - 1 >= 0 && characterAnchor.position.x - points[indexSelect].x > 0.6f * charGap)
            {
                indexSelect -= 1;
                return;
            }
            else if (indexSelect + 1 < playerPrefabs.Count && characterAnchor.position.x - points[indexSelect].x < -0.6f * charGap)
            {
                indexSelect += 1;
                return;
            }
        }

        // The selected slot holds the placeholder unless the selection changed since the last
        // swap.
        if (charactersTran[indexSelect] != centerCharacterTranReplacement)
        {
            if (centerCharacterTran)
            {
                // The real transform goes back into its old slot, then tweens back to its row
                // position (latestIndexSelect * charGap) at scale 0.6.
                charactersTran[latestIndexSelect] = centerCharacterTran;

                TweenPosition.Begin(centerCharacterTran.gameObject, 0.15f, new Vector3(-points[latestIndexSelect].x, 0f, 0f));
                TweenScale.Begin(centerCharacterTran.gameObject, 0.15f, Vector3.one * 0.6f);
            }

            centerCharacterTran = charactersTran[indexSelect];
            centerCharacterTranReplacement.localPosition = points[indexSelect];
            // The placeholder takes the new centre's slot at its point, so this branch runs once
            // per change.
            charactersTran[indexSelect] = centerCharacterTranReplacement;
            latestIndexSelect = indexSelect;

            // z = -1 brings the new centre in front of the row while it grows to 1.2.
            TweenPosition.Begin(centerCharacterTran.gameObject, 0.15f, new Vector3(-points[indexSelect].x, 0f, -1f));
            TweenScale.Begin(centerCharacterTran.gameObject, 0.15f, Vector3.one * 1.2f);

            ChangeUIState();
			
			SoundManager.Instance.PlaySoundByType(GameSoundType.UIScrollTap);
        }
        else
        {
            // While the selection stays the same, the centred character's world x is pinned to 0,
            // so it stays centred as the anchor scrolls.
            centerCharacterWorldPosition = centerCharacterTran.transform.position;
            centerCharacterWorldPosition.x = 0.0f;
            centerCharacterTran.transform.position = centerCharacterWorldPosition;
        }
    }

    /// <summary>
    /// Waits for a press, records where it happened, then hands over to SelectDirection.
    /// </summary>
    IEnumerator WaitInput()
    {
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                getMousePos = Input.mousePosition;
                StartCoroutine(SelectDirection());
                break;
            }
            yield return 0;
        }
    }

    IEnumerator SelectDirection()
    {
        bool finished = false;
        while (true)
        {
            // A move of more than 40 pixels left selects the next character (clamped to the last)
            // and a move of 40 pixels right selects the previous one (clamped to 0). A release
            // without either keeps the selection.
            if (Input.mousePosition.x - getMousePos.x < -40.0f)
            {
                indexSelect++;
                if (indexSelect >= players.Count - 1)
                    indexSelect = players.Count - 1;
                finished = true;

            }
            if (Input.mousePosition.x - getMousePos.x > 40.0f)
            {
                indexSelect--;
                if (indexSelect <= 0)
                    indexSelect = 0;
                finished = true;
            }
            if (Input.GetMouseButtonUp(0))
            {                
                finished = true;
            }
            if (finished)
            {
                StartCoroutine(MoveToPoint());
                break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Eases the anchor toward the selected point while shrinking the previous character and
    /// growing the new one. It ends within 0.01 of the point, then snaps there and records the new
    /// enlarged slot.
    /// </summary>
    IEnumerator MoveToPoint()
    {
        while (Vector3.Distance(characterAnchor.position, points[indexSelect]) > 0.01f)
        {
            characterAnchor.position = Vector3.Lerp(characterAnchor.position, points[indexSelect], 10.0f * Time.deltaTime);
            players[latestIndexSelect].gameObject.transform.localScale = Vector3.Lerp(players[latestIndexSelect].gameObject.transform.localScale, Vector3.one * 0.6f, 10.0f * Time.deltaTime);
            players[latestIndexSelect].gameObject.transform.Find("mesh").GetComponent<Animator>().enabled = false;

            players[indexSelect].gameObject.transform.localScale = Vector3.Lerp(players[indexSelect].gameObject.transform.localScale, Vector3.one * 1.2f, 10.0f * Time.deltaTime);
            players[indexSelect].gameObject.transform.Find("mesh").GetComponent<Animator>().enabled = true;

            yield return 0;
        }

        characterAnchor.position = points[indexSelect];
        latestIndexSelect = indexSelect;

        ChangeUIState();
		
		SoundManager.Instance.PlaySoundByType(GameSoundType.UIScrollTap);
    }

    void ChangeUIState()
    {
        // The name is read from the prefab, not the clone.
        characterName.text = playerPrefabs[indexSelect].name;
        // For example, "3/10" when three of ten characters are unlocked.
        countLabel.text = GameManager.Instance.GetUnlockCharacterNum() + "/" + playerPrefabs.Count;

        playIcon.SetActive(false);
        priceLabel.gameObject.SetActive(false);
        priceObj.SetActive(false);

        adsButton.SetActive(true);
        purchseButton.SetActive(false);

        // Every control is reset first, then only the ones for the current state are shown.
        if (!players[indexSelect].isLock)
        {
            playIcon.SetActive(true);
            adsButton.SetActive(SDKManager.Instance.CanPlayVideoAd());

            // The play button moves left to -100 only when the ad button is shown at 100;
            // otherwise it is centred.
            playButton.transform.localPosition = new Vector3(adsButton.activeSelf ? -100f : 0f, 72f, 0f);
            adsButton.transform.localPosition = new Vector3(100f, 72f, 0f);
        }
        else
        {
            priceObj.SetActive(true);
            priceLabel.gameObject.SetActive(true);
            priceLabel.text = players[indexSelect].priceFormat;

            // A locked character whose id matches newCharId gets the purchase button instead of
            // the ad button.
            if (players[indexSelect].id.Equals(GameManager.Instance.newCharId))
            {
                adsButton.SetActive(false);
                purchseButton.SetActive(true);

                playButton.transform.localPosition = new Vector3(-100f, 72f, 0f);
            }
            else
            {
                if (SDKManager.Instance.CanPlayVideoAd())
                {
                    playButton.transform.localPosition = new Vector3(-100f, 72f, 0f);
                    adsButton.transform.localPosition = new Vector3(100f, 72f, 0f);
                }
                else
                {
                    playButton.transform.localPosition = new Vector3(0f, 72f, 0f);
                    adsButton.SetActive(false);
                }
            }
        }     
    }

    /// <summary>
    /// For a locked character with a price, the price must parse as an integer (int.Parse throws
    /// otherwise). The coins are taken and the id goes to PurchaseOK, whose three-character suffix
    /// of a three-character id is the id itself. For an unlocked character, picking the current one
    /// returns to the menu, and any other becomes current and resets the game. The data is saved in
    /// every case.
    /// </summary>
    public void CharacterSel()
    {
        if (players[indexSelect].isLock)
        {
            if (!players[indexSelect].priceFormat.Equals(string.Empty))
            {
                int p = int.Parse(players[indexSelect].priceFormat);
                if (GameManager.Coin >= p)
                {
                    GameManager.Coin -= p;
                    PurchaseOK(players[indexSelect].id);
                }
                else
                {
                    SoundManager.Instance.PlaySoundByType(GameSoundType.UIGetWing);
                }
            }
        }
        else
        {
            if (GameManager.mCurrentCharId.Equals(players[indexSelect].id))
            {
                gameObject.SetActive(false);
                GameManager.Instance.menuPanel.Show();
            }
            else
            {
                GameManager.mCurrentCharId = players[indexSelect].id;
                GameManager.Instance.GameReset();
            }
        }
        GameManager.Instance.SaveData();
    }

    public void RestoreOK(string iapId)
    { 
        // Takes the last three characters of the product id (Substring throws if it is shorter
        // than three). For example, "...character012" gives "012".
        string _id = iapId.Substring(iapId.Length - 3, 3);
        if (_id.Equals("vip"))
        {
            // A "vip" suffix only sets the flag and returns; any other suffix also sets the flag,
            // then unlocks that character and redraws.
            PlayerPrefs.SetInt("meltavik_vip", 1);
            PlayerPrefs.Save();
            return;
        }
        PlayerPrefs.SetInt("meltavik_vip", 1);
        PlayerPrefs.Save();
        GameManager.Instance.UnLockCharacterById(_id);
        UpdateCharacters();
        ChangeUIState();
    }

    public void setCharactersPrice()
    {
        //--------------Setting price------------------
        Hashtable priceHashtable = null;
        if (priceHashtable != null && priceHashtable.Count > 0)
        {
            for (int i = 0; i < players.Count; i++)
            {
                Character c = players[i];
                string key = "com.meltavik.pixelscar.car" + c.id;
                if (priceHashtable[key] != null)
                {
                    c.priceFormat = priceHashtable[key].ToString();
                }
            }
        }
    }

    public void PurchaseButton()
    {
        // The product id is a fixed prefix followed by the selected character's id.
        SDKManager.Instance.Purchase("com.meltavik.squashybug.character" + players[indexSelect].id, true);
    }

    public void PurchaseOK(string iapId)
    {
        string _id = iapId.Substring(iapId.Length - 3, 3);
        // The "bsl" suffix maps to character "025".
        if (_id == "bsl")
        {
            _id = "025";
        }

        GameManager.Instance.UnLockCharacterById(_id);

        SoundManager.Instance.PlaySoundByType(GameSoundType.UIGachaResult);

        if (unLockEffect != null)
        {
            unLockEffect.SetActive(true);
            // The effect hides itself after 3 seconds through SetDisableEffect; OnDisable cancels
            // this if the panel closes first.
            Invoke("SetDisableEffect", 3.0f);
        }

        players[indexSelect].SpeedUp();

        UpdateCharacters();
        ChangeUIState();
    }

    void SetDisableEffect()
    {
        if (unLockEffect != null)
            unLockEffect.SetActive(false);
    }

    void ButtonClose()
    {
        gameObject.SetActive(false);
        GameManager.Instance.menuPanel.Show();
    }

    void ButtonAds()
    {
        MyAdsManager.Instance.LogError("@@@@@  unity==>  GiftPanel     ButtonAds");
        // The reward is given only when the callback reports success.
        MyAdsManager.Instance.ShowAd(MyAdsTypes.ADS_REWARDED_1, "intervalfreecoin", (b) =>
        {
            if (b)
            {
                PlayAdsSuccess();
            }
        });
    }

    public void PlayAdsSuccess()
    {
        //reward
        GameManager.Instance.UpdateCoin(20);
        GameManager.Instance.SaveData();
        ChangeUIState();
    }

    #region Input Drag, and selecte field                
    /// <summary>
    /// Camera used to turn screen positions into rays for dragging.
    /// </summary>
    public Camera mUICamera;

    protected float allCharactersShowLength;
    protected Plane touchPlane;

    protected bool lockInput = false;

    protected bool dragging = false;

    protected Vector3 startPos;
    protected Vector3 offsetPos;
    protected Vector3 targetPos;
    protected Vector3 rootPos;
    /// <summary>
    /// speedX holds the size of the inertia and moreZero its direction, true meaning positive x.
    /// </summary>
    protected float speedX;
    protected bool moreZero;

    protected Ray mouseRay;
    protected Vector3 worldPosition;
    protected float hitDist;
    protected float minXTmp;

    protected Transform centerCharacterTran;

    protected Transform centerCharacterTranReplacement;

    /// <summary>
    /// Slot i holds character i's transform, except the centred slot, which holds the placeholder.
    /// </summary>
    protected Transform[] charactersTran;

    protected Vector3 centerCharacterWorldPosition;
    /// <summary>
    /// Spacing between characters. It also sets the 0.6-gap threshold for changing the selection
    /// and the scroll length.
    /// </summary>
    float charGap = 0.7f;
    #endregion
}
