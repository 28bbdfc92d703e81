using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sprites made from the PNG files under StreamingAssets, cached per path.
/// </summary>
public class ResManager
{
    public class ResAsset
    {
        public Sprite sprite;
    }

    public static string streamingAssetPath = "file://" + Application.streamingAssetsPath + "/";

    private static ResManager m_instance;

    public static ResManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ResManager();
            }
            return m_instance;
        }
    }

    Dictionary<string, ResAsset> m_assets = new Dictionary<string, ResAsset>();

    /// <summary>
    /// A missing file gives an asset whose sprite is null.
    /// </summary>
    public ResAsset GetAsset(string path)
    {
        ResAsset asset;
        if (!m_assets.TryGetValue(path, out asset) || asset.sprite == null)
        {
            asset = new ResAsset();
            Texture2D tex = new WWW(streamingAssetPath + path).texture;
            if (tex != null)
                asset.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            m_assets[path] = asset;
        }
        return asset;
    }
}
