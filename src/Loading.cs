/*
 * Runs a loading screen as a coroutine. It shows a language-specific loading sprite, frees unused
 * assets, and optionally waits for an interstitial advert. It then starts an asynchronous load of
 * the scene GameManager has queued. The static wantAdvert flag is consumed here, and the advert
 * path blocks until the onFin callback fires.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour
{

    private AsyncOperation asyncLoad;
    private AsyncOperation unload;
    public static bool wantAdvert = false;

    public SpriteTex loadingSprite;

	IEnumerator Start()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting; 
        UpdateLoadingSprite();
        unload = Resources.UnloadUnusedAssets();
        yield return unload;
        // wantAdvert is reset as it is read, so one request shows at most one advert.
        if (wantAdvert)
        {
            wantAdvert = false;
            if (!GamePlayerPrefs.IsFullVersion)
            {
                GameManager.Instance.RequestInterstitial(onFin);
                // Polls once per frame until onFin sets advWatched; the state passed to onFin is
                // ignored.
                while (!advWatched)
                {
                    yield return 0;
                }
            }
        }

        // A valid level id for a level scene is loaded by build index; otherwise the target scene
        // is loaded by name.
        if (GameManager.Instance.sceneDetails.LevelId != -1 && !GameManager.IsNotLevelScene(GameManager.Instance.sceneDetails.TargetScene))
        {
            asyncLoad = Application.LoadLevelAsync(GameManager.Instance.sceneDetails.LevelId);
        }
        else
        {
            asyncLoad = Application.LoadLevelAsync(GameManager.Instance.sceneDetails.TargetScene);
        }

        // SceneLoaded is reported as soon as the load starts, before the yield waits for it.
        GameManager.Instance.SceneLoaded();
        yield return asyncLoad;
    }

    bool advWatched = false;
    private void onFin(bool state)
    {
        advWatched = true;
    }

    void UpdateLoadingSprite()
    {
        // The resource name is the localization suffix without its first character.
        string languageCode = Localization.current.suffix.Substring(1, Localization.current.suffix.Length - 1);
        // The old texture reference is cleared before unloading so that the texture can be
        // released.
        loadingSprite.renderer.sharedMaterial.mainTexture = null;
        Resources.UnloadUnusedAssets();
        Texture loadingTexture = Resources.Load("Languages/Loading/" + languageCode, typeof(Texture)) as Texture;
        if (loadingTexture == null)
        {
            if (DebugType.Exception) Debug.LogWarning("Lang texture not found! " + languageCode);
            return;
        }
        loadingSprite.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = loadingTexture; 
        
        // The sprite layout is a SpriteAsset stored under the same resource path as the texture.
        SpriteAsset spriteAsset = Resources.Load("Languages/Loading/" + languageCode, typeof(SpriteAsset)) as SpriteAsset;
        if (spriteAsset == null)
        {
            if (DebugType.Exception) Debug.LogWarning("Lang spriteAsset not found! " + languageCode);
            return;
        }
        loadingSprite.spriteAsset = spriteAsset;

        int id = spriteAsset.FindSpriteIndexByName(loadingSprite.name);
        if (id >= 0)
        {
            loadingSprite.frameIdx = -1;
            loadingSprite.ChangeFrame(id, true);
        }
    }
}
