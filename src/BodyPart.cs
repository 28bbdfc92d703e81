/*
 * Dresses one baby's rig by loading PNG images from the streaming-assets path into SpriteRenderers
 * for the outfit parts, hat, mask, swim ring and toy. Each Change method hides the default layers
 * its item covers (whiteHip, hair, whair1, whair2, wbow) and records that in the matching j flag.
 * Each Reset method frees the loaded sprites and shows those layers again. Start copies sprites,
 * active states and flags from the saved baby chosen by curBabyId when GameManager.isChangeCloth
 * is set. Sprites built at runtime belong to their renderer and are destroyed with their texture
 * on replace or reset; packed sprites are never destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BodyPart : MonoBehaviour
{
    public SpriteRenderer body;
    public SpriteRenderer armL;
    public SpriteRenderer armR;
    public SpriteRenderer hip;
    public SpriteRenderer legL;
    public SpriteRenderer legR;
    public SpriteRenderer mask;
    public SpriteRenderer hat;
    public SpriteRenderer swimRing;
    public SpriteRenderer toy;
    public GameObject whiteHip; // for switching BODY/HIP/LEG
    public GameObject hair; // for switching HAT
    /// <summary>
    /// These flags mirror whether the default layers are shown. Another BodyPart's Start reads the
    /// flags rather than the objects, so every show or hide below updates both.
    /// </summary>
    public bool jhip = true;
    public bool jhair = true;

    public GameObject whair1;
    public GameObject whair2;
    public GameObject wbow;

    public bool jhair1 = true;
    public bool jhair2 = true;
    public bool jbow = true;

    private void Start()
    {
        // At most one branch below can match, because curBabyId holds a single value: ids 1 and 3
        // pick saved boys, 2 and 4 saved girls. With no match or no saved baby, bp stays null and
        // nothing is copied.
        BodyPart bp = null;
        // The saved baby matching curBabyId is the source. It is skipped when it is this part's
        // own parent, so a part never copies from itself. Saved babies are kept inactive, hence (true).
        if (GameManager.Instance.curBabyId == 1 && GameManager.Instance.savedBoy1 != null && GameManager.Instance.savedBoy1 != transform.parent.gameObject)
        {
            bp = GameManager.Instance.savedBoy1.GetComponentInChildren<BodyPart>(true);
        }
        if (GameManager.Instance.curBabyId == 3 && GameManager.Instance.savedBoy2 != null && GameManager.Instance.savedBoy2 != transform.parent.gameObject)
        {
            bp = GameManager.Instance.savedBoy2.GetComponentInChildren<BodyPart>(true);
        }
        if (GameManager.Instance.curBabyId == 2 && GameManager.Instance.savedGirl1 != null && GameManager.Instance.savedGirl1 != transform.parent.gameObject)
        {
            bp = GameManager.Instance.savedGirl1.GetComponentInChildren<BodyPart>(true);
        }
        if (GameManager.Instance.curBabyId == 4 && GameManager.Instance.savedGirl2 != null && GameManager.Instance.savedGirl2 != transform.parent.gameObject)
        {
            bp = GameManager.Instance.savedGirl2.GetComponentInChildren<BodyPart>(true);
        }
        // DressUpController.Awake sets isChangeCloth to false, so copying depends on the flag
        // being true when this Start runs.
        if (bp && GameManager.Instance.isChangeCloth)
        {
            SetSpriteFromSaved(body, bp.body);
            SetSpriteFromSaved(armL, bp.armL);
            SetSpriteFromSaved(armR, bp.armR);
            SetSpriteFromSaved(hip, bp.hip);
            SetSpriteFromSaved(legL, bp.legL);
            SetSpriteFromSaved(legR, bp.legR);
            SetSpriteFromSaved(mask, bp.mask);
            SetSpriteFromSaved(hat, bp.hat);
            SetSpriteFromSaved(swimRing, bp.swimRing);
            SetSpriteFromSaved(toy, bp.toy);
            // Default layers follow the source's flags, not its objects; a null reference on this
            // side skips that layer.
            if (whiteHip != null)
            {
                whiteHip.SetActive(bp.jhip);
            }
            if (hair != null)
            {
                hair.SetActive(bp.jhair);
            }
            if (whair1 != null)
            {
                whair1.SetActive(bp.jhair1);
            }
            if (whair2 != null)
            {
                whair2.SetActive(bp.jhair2);
            }
            if (wbow != null)
            {
                wbow.SetActive(bp.jbow);
            }
        }
    }

    /// <summary>
    /// A runtime sprite is duplicated with its texture, so resetting either baby leaves the other's
    /// look intact; a packed sprite is shared. The parent renderer's enabled state is mirrored.
    /// Active state is copied even when the source has no sprite, so an empty source hides the
    /// destination.
    /// </summary>
    private void SetSpriteFromSaved(SpriteRenderer dest, SpriteRenderer src)
    {
        if (dest && src && src.sprite)
        {
            // Example: a runtime source sprite with rect (0, 0, 256, 128) becomes a new sprite
            // over a copy of its texture, with the same rect, a centre pivot and the default 100
            // pixels per unit, as LoadTextureAndReplace builds them.
            dest.sprite = src.sprite.packed ? src.sprite : Sprite.Create(Instantiate(src.sprite.texture), src.sprite.rect, Vector2.one * 0.5f);
            // Both renderers need a parent transform, since both lookups go through it.
            Renderer rdest = dest.transform.parent.GetComponent<Renderer>();
            Renderer rsrc = src.transform.parent.GetComponent<Renderer>();
            if (rdest && rsrc)
            {
                rdest.enabled = rsrc.enabled;
            }
        }
        if (dest && src)
        {
            dest.gameObject.SetActive(src.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// The mask object's active state is not changed here, and a packed mask sprite stays assigned.
    /// </summary>
    public void ResetBoyMask()
    {
        DestorySprite(mask);
    }
    /// <summary>
    /// Example: i = "3" loads DressUp/BoyGlasses/glasses3.png. The callback ignores its texture
    /// argument, so the mask object is activated whether the load succeeded or failed.
    /// </summary>
    public void ChangeBoyMask(string i)
    {
        string url = "DressUp/BoyGlasses/glasses" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, mask, (t) =>
        {
            mask.gameObject.SetActive(true);
        }));
    }

    public void ResetBoyHat()
    {
        // Showing hair and setting jhair again lets a later copy in Start reproduce the bare head.
        DestorySprite(hat);
        if (hair != null && hair.activeSelf == false)
        {
            hair.SetActive(true);
            jhair = true;
        }
    }
    public void ChangeBoyHat(string i)
    {
        // Hair is hidden at once, while the hat appears only when its coroutine completes.
        if (hair != null && hair.activeSelf == true)
        {
            hair.SetActive(false);
            jhair = false;
        }
        string url = "DressUp/BoyHat/hat_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, hat, (t) =>
        {
            hat.gameObject.SetActive(true);
        }));
    }

    public void ResetBoyCloth()
    {
        if (whiteHip != null && whiteHip.activeSelf == false)
        {
            whiteHip.SetActive(true);
            jhip = true;
        }

        DestorySprite(body);
        DestorySprite(armL);
        DestorySprite(armR);
        DestorySprite(hip);
        DestorySprite(legL);
        DestorySprite(legR);
    }
    /// <summary>
    /// Six independent coroutines start together and may finish in any order; each activates only
    /// its own renderer. Example: i = "2" requests body_2, arm_l_2, arm_r_2, hip_2, leg_l_2 and
    /// leg_r_2 under DressUp/BoyCloth/.
    /// </summary>
    public void ChangeBoyCloth(string i)
    {
        if (whiteHip != null && whiteHip.activeSelf == true)
        {
            whiteHip.SetActive(false);
            jhip = false;
        }

        string url = "DressUp/BoyCloth/body_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, body, (obj) =>
        {
            body.gameObject.SetActive(true);
        }));
        url = "DressUp/BoyCloth/arm_l_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, armL, (obj) =>
        {
            armL.gameObject.SetActive(true);
        }));
        url = "DressUp/BoyCloth/arm_r_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, armR, (obj) =>
        {
            armR.gameObject.SetActive(true);
        }));
        url = "DressUp/BoyCloth/hip_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, hip, (obj) =>
        {
            hip.gameObject.SetActive(true);
        }));
        url = "DressUp/BoyCloth/leg_l_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, legL, (obj) =>
        {
            legL.gameObject.SetActive(true);
        }));
        url = "DressUp/BoyCloth/leg_r_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, legR, (obj) =>
        {
            legR.gameObject.SetActive(true);
        }));
    }

    public void ResetGirlMask()
    {
        DestorySprite(mask);
    }
    public void ChangeGirlMask(string i)
    {
        string url = "DressUp/GirlGlasses/glasses" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, mask, (t) =>
        {
            mask.gameObject.SetActive(true);
        }));
    }

    public void ResetGirlHat()
    {
        if (whair1 != null && whair1.activeSelf == false)
        {
            whair1.SetActive(true);
            jhair1 = true;
        }
        if (whair2 != null && whair2.activeSelf == false)
        {
            whair2.SetActive(true);
            jhair2 = true;
        }
        if (wbow != null && wbow.activeSelf == false)
        {
            wbow.SetActive(true);
            jbow = true;
        }

        // Hair and bow layers hidden by ChangeGirlHat are restored before the hat sprite is freed.
        DestorySprite(hat);
    }
    public void ChangeGirlHat(string i)
    {
        if (whair1 != null && whair1.activeSelf == true)
        {
            whair1.SetActive(false);
            jhair1 = false;
        }
        if (whair2 != null && whair2.activeSelf == true)
        {
            whair2.SetActive(false);
            jhair2 = false;
        }
        if (wbow != null && wbow.activeSelf == true)
        {
            wbow.SetActive(false);
            jbow = false;
        }

        string url = "DressUp/GirlHat/hat" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, hat, (t) =>
        {
            hat.gameObject.SetActive(true);
        }));
    }

    public void ResetGirlCloth()
    {
        if (whiteHip != null && whiteHip.activeSelf == false)
        {
            whiteHip.SetActive(true);
            jhip = true;
        }

        DestorySprite(body);
        DestorySprite(hip);
    }
    public void ChangeGirlCloth(string i)
    {
        if (whiteHip != null && whiteHip.activeSelf == true)
        {
            whiteHip.SetActive(false);
            jhip = false;
        }
        string url = "DressUp/GirlCloth/body_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, body, (t) =>
        {
            body.gameObject.SetActive(true);
        }));
        url = "DressUp/GirlCloth/hip_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, hip, (t) =>
        {
            hip.gameObject.SetActive(true);
        }));

        // A girl outfit has only body and hip images, so runtime arm and leg sprites are freed
        // here; their objects' active state is left as it is.
        DestorySprite(armL);
        DestorySprite(armR);
        DestorySprite(legL);
        DestorySprite(legR);
    }

    public void ResetSwimRing()
    {
        DestorySprite(swimRing);
    }
    public void ChangeSwimRing(string i)
    {
        string url = "DressUp/SwimRing/swinring_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, swimRing, (t) =>
        {
            swimRing.gameObject.SetActive(true);
        }));
    }

    public void ResetToy()
    {
        DestorySprite(toy);
    }
    public void ChangeToy(string i)
    {
        string url = "DressUp/Toys/toy_" + i + ".png";
        StartCoroutine(LoadTextureAndReplace(url, toy, (t) =>
        {
            toy.gameObject.SetActive(true);
        }));
    }

    /// <summary>
    /// Destroys a sprite only when it was built at runtime (not packed) and still has a texture:
    /// the texture goes first, then the sprite, then the reference is cleared. sr must not be null.
    /// </summary>
    private void DestorySprite(SpriteRenderer sr)
    {
        if (sr.sprite && sr.sprite.texture && !sr.sprite.packed)
        {
            DestroyImmediate(sr.sprite.texture);
            DestroyImmediate(sr.sprite);
            sr.sprite = null;
        }
    }

    /// <summary>
    /// Loads ResManager.streamingAssetPath + url onto sr, freeing sr's previous runtime sprite
    /// first. callBack receives the texture, or null when the request reports an error.
    /// </summary>
    IEnumerator LoadTextureAndReplace(string url, SpriteRenderer sr, System.Action<Texture2D> callBack = null)
    {
        var www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            // The old sprite is dropped even if the new load then fails, so on error sr is left
            // with no sprite. A packed sprite is only unassigned, never destroyed.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture);
                DestroyImmediate(sr.sprite);
            }
            else
            {
                sr.sprite = null;
            }
            // A null or empty error string counts as success.
            if (www.error == null || 0 == www.error.Length)
            {
                // Clamp wrap keeps edge pixels from sampling the opposite border when the sprite
                // is filtered.
                var texture = www.textureNonReadable;
                texture.wrapMode = TextureWrapMode.Clamp;
                // Example: a 512×256 image gives a sprite rect (0, 0, 512, 256) with its pivot at
                // the centre.
                sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
                texture.name = url;

                if (callBack != null) callBack(texture);
            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }
        www.Dispose();
    }
}
