/*
 * Keeps unlock and progress state in PlayerPrefs behind a lazily created singleton. Purchases are
 * int flags of 1 stored under the static key strings, which LaunchManager replaces with store
 * product ids at startup; the full_version flag opens every check. Timed unlocks store
 * DateTime.Now.Ticks as a string under an item id and count as open for 24 hours. Map progress is
 * a single highest-level int.
 */
using UnityEngine;
using System;

public class UnlockManager
{
    private static UnlockManager m_instance;
    /// <summary>
    /// Held in memory only; ResetMapLevel sets it back to 1.
    /// </summary>
    public static int currentLv = 1;

    /// <summary>
    /// The first access creates the instance. It holds no instance fields, so all state lives in
    /// PlayerPrefs and in the statics.
    /// </summary>
    public static UnlockManager instance
    {
        get
        {
            if(m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 获取解锁地图等级
    /// </summary>
    /// <returns>The unlock map level.</returns>
    public int GetUnlockMapLevel()
    {
        // Returns 1 when nothing has been saved.
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    public void SetMapLevel(int value)
    {
        // Only ever raises the stored level. With 3 stored, SetMapLevel(2) changes nothing and
        // SetMapLevel(5) stores 5.
        if(GetUnlockMapLevel() < value)
        {
            PlayerPrefs.SetInt("UnlockMapLevel", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 重置游戏地图等级
    /// </summary>
    public void ResetMapLevel()
    {
        // Also clears MapInited and the in-memory currentLv, so both the saved state and the
        // running state start over.
        PlayerPrefs.SetInt("MapInited", 0);
        PlayerPrefs.SetInt("UnlockMapLevel", 1);
        PlayerPrefs.Save();
        currentLv = 1;
    }

    /// <summary>
    /// 是否是国王版（全部解锁）
    /// </summary>
    public static string full_version = "full_version";

    /// <summary>
    /// 是否解锁了全部内容
    /// </summary>
    public static string all_content = "all_content";

    /// <summary>
    /// 是否解锁了全部等级
    /// </summary>
    public static string all_level = "all_level";

    /// <summary>
    /// 是否解锁了全部宠物
    /// </summary>
    public static string all_caracter = "all_caracter";

    /// <summary>
    /// 是否去除广告
    /// </summary>
    public static string no_ads = "no_ads";

    /// <summary>
    /// 是否解锁全版本
    /// </summary>
    /// <returns>
    ///  0 false
    ///  1 true
    /// </returns>
    public bool GetUnlockFullVersion()
    {
        // Open either through the full_version flag, or through all_content, all_level and ad
        // removal held together. With full_version unset, any two of the three still return false.
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if(PlayerPrefs.GetInt(all_content, 0) == 1 && PlayerPrefs.GetInt(all_level, 0) == 1 && PluginManager.Instance.IsAdRemovedByIAP)
            return true;
        return false;
    }

    public void SaveUnlockFullVersion()
    {
        PlayerPrefs.SetInt(full_version, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 是否解锁全部内容
    /// </summary>
    /// <returns>
    ///  0 false
    ///  1 true
    /// </returns>
    public bool GetUnlockAllContent()
    {
        // full_version implies every per-category unlock, so each getter checks it first.
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if(PlayerPrefs.GetInt(all_content, 0) == 1)
            return true;
        return false;
    }

    public void SaveUnlockAllContent()
    {
        PlayerPrefs.SetInt(all_content, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 是否解锁全部宠物
    /// </summary>
    /// <returns></returns>
    public bool GetUnlockAllCaracters()
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if(PlayerPrefs.GetInt(all_caracter, 0) == 1)
            return true;
        return false;
    }

    public void SaveUnlockAllCaracters()
    {
        PlayerPrefs.SetInt(all_caracter, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockAllLevel()
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if(PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;
        return false;
    }

    public void SaveUnlockAllLevel()
    {
        PlayerPrefs.SetInt(all_level, 1);
        PlayerPrefs.Save();
    }

    public const string Level4 = "IceCar";
    public const string Level3 = "SandCastale";
    public const string Level2 = "Dressup";
    public const string Level1 = "CareFor";
    public const string Level5 = "HuntShell";
    public const string Level6 = "Play";

    /// <summary>
    /// 地图解锁状态
    /// </summary>
    /// <returns>
    ///  0 false
    ///  1 true
    /// </returns>
    public bool GetMapSceneUnlockStatus(string id)
    {
        // Full version or all levels opens every map before the per-map key is read.
        if(GetUnlockFullVersion())
            return true;

        if(GetUnlockAllLevel())
            return true;
        // Any value above 0 under the id counts as unlocked, and SaveMapSceneUnlocked writes 1.
        return PlayerPrefs.GetInt(id, 0) > 0;
    }

    /// <summary>
    /// 保存解锁地图
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SaveMapSceneUnlocked(string id)
    {
        PlayerPrefs.SetInt(id, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 持续24小时有效
    ///  content ：id decoration
    /// </summary>
    /// <returns><c>true</c>, if content unlock status was gotten, <c>false</c> otherwise.</returns>
    public bool GetFoodContentUnlockStatus(string content)
    {
        // For food content, all_level rather than all_content grants the permanent unlock ahead of
        // the 24-hour check.
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if(PlayerPrefs.GetInt(all_level, 0) == 1)
            return true;
        if(!string.IsNullOrEmpty(content))
        {
            if(PlayerPrefs.HasKey(content))
            {
                // The stored ticks must parse as a long, or long.Parse throws. Ticks are 100 ns
                // units, so multiplying by 1e-7 gives seconds and dividing by 3600 gives hours. A
                // save made 30 hours ago yields 30, which is not under 24, so the result is false.
                long timeTicks = long.Parse(PlayerPrefs.GetString(content));
                float addHour = (float)((DateTime.Now.Ticks - timeTicks) * 1e-7f / 3600f);
                if(addHour < 24)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void SaveFoodContentUnlock(string content)
    {
        if(!string.IsNullOrEmpty(content) && !string.IsNullOrEmpty(content))
        {
            // Overwrites any earlier time, so saving again restarts the 24-hour window.
            PlayerPrefs.SetString(content, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 持续24小时有效
    /// </summary>
    /// <returns></returns>
    public bool GetCaracterUnlockStatus(string content)
    {
        // Follows the same 24-hour rule as food content, with all_caracter as the permanent
        // unlock.
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if(PlayerPrefs.GetInt(all_caracter, 0) == 1)
            return true;
        if(!string.IsNullOrEmpty(content))
        {
            if(PlayerPrefs.HasKey(content))
            {
                long timeTicks = long.Parse(PlayerPrefs.GetString(content));
                float addHour = (float)((DateTime.Now.Ticks - timeTicks) * 1e-7f / 3600f);
                if(addHour < 24)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void SaveCaracterUnlock(string content)
    {
        if(!string.IsNullOrEmpty(content) && !string.IsNullOrEmpty(content))
        {
            PlayerPrefs.SetString(content, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 持续24小时有效
    /// </summary>
    /// <returns>The side icon unlock status.</returns>
    public bool GetSideIconUnlockStatus(ToolIconButton icon)
    {
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        // The purchase flag checked depends on iapShopType. Full_Decora uses all_content,
        // Full_Level uses all_level, and any other type relies on full_version alone.
        if(icon.iapShopType == IapPopUp.IapShopType.Full_Decora)
        {
            if(PlayerPrefs.GetInt(all_content, 0) == 1)
                return true;
        } else
            if(icon.iapShopType == IapPopUp.IapShopType.Full_Level)
        {
            if(PlayerPrefs.GetInt(all_level, 0) == 1)
                return true;
        }

        // Only Video icons can be opened by a timestamp; Iap icons depend on purchase flags alone.
        if(icon.lockType == ToolIconButton.LockType.Video)
        {
            if(!string.IsNullOrEmpty(icon.id))
            {
                if(PlayerPrefs.HasKey(icon.id))
                {
                    long timeTicks = long.Parse(PlayerPrefs.GetString(icon.id));
                    float addHour = (float)((DateTime.Now.Ticks - timeTicks) * 1e-7f / 3600f);
                    if(addHour < 24)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void SaveSideIconUnlock(ToolIconButton icon)
    {
        if(!string.IsNullOrEmpty(icon.id) && !string.IsNullOrEmpty(icon.id))
        {
            // Writes the time for any lockType, but only Video icons read it back.
            PlayerPrefs.SetString(icon.id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 持续24小时有效
    /// </summary>
    /// <returns>The side icon unlock status.</returns>
    public bool GetSideIconUnlockStatusByUi(UIToolIconButton icon)
    {
        // Applies the same rules as GetSideIconUnlockStatus, for UIToolIconButton instances.
        if(PlayerPrefs.GetInt(full_version, 0) == 1)
            return true;
        if(icon.iapShopType == IapPopUp.IapShopType.Full_Decora)
        {
            if(PlayerPrefs.GetInt(all_content, 0) == 1)
                return true;
        } else
            if(icon.iapShopType == IapPopUp.IapShopType.Full_Level)
        {
            if(PlayerPrefs.GetInt(all_level, 0) == 1)
                return true;
        }

        if(icon.lockType == UIToolIconButton.LockType.Video)
        {
            if(!string.IsNullOrEmpty(icon.id))
            {
                if(PlayerPrefs.HasKey(icon.id))
                {
                    long timeTicks = long.Parse(PlayerPrefs.GetString(icon.id));
                    float addHour = (float)((DateTime.Now.Ticks - timeTicks) * 1e-7f / 3600f);
                    if(addHour < 24)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void SaveSideIconUnlockByUi(UIToolIconButton icon)
    {
        if(!string.IsNullOrEmpty(icon.id) && !string.IsNullOrEmpty(icon.id))
        {
            PlayerPrefs.SetString(icon.id, DateTime.Now.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 是否展示过评分窗口
    /// </summary>
    public void SaveRateused()
    {
        // Nothing in this class clears the flag, so GetRateused keeps returning true once this has
        // run.
        PlayerPrefs.SetInt("rate_us", 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt("rate_us", 0) == 1;
    }

}
