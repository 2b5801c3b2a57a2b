/*
 * Holds app-wide state on one MonoSingleton. The user's save data is read from and written to
 * UserInfo.json under persistentDataPath, a language table loads on first use, sound effects play
 * through this object's AudioSource, and the object also holds the shop window and scene flags.
 * Awake records the active scene's name and loads the save, so sUserInfo holds the saved values,
 * or zero and false defaults when no file exists, before any Start reads it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// App-wide state: the scene name and its guards, the user's save data, the language table, sound
/// effects, the shop window and the gem count.
/// </summary>
public class BM_cAppController : MonoSingleton<BM_cAppController> {

    [System.Serializable]
    public struct _sUserInfo
    {
        public bool bFreeAD;
        public int iGem;
        public int iSingleItem;
        public int iCrossItem;
    }

    public string strSceneName;
    public bool bLoadingScene;
    public bool bOpenMsgBox;
    public bool bOpenHeartBuyBox;
    public List<GameObject> lMsgBox = new List<GameObject>();
    public _sUserInfo sUserInfo;

    public AudioClip[] m_aclipSound;
    public BM_cUIBase cShopUI;

    private static string[] m_astrLang;

    public static string strSavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "UserInfo.json"); }
    }

    void Awake()
    {
        strSceneName = SceneManager.GetActiveScene().name;
        LoadFile();
    }

    public void LoadFile()
    {
        if (File.Exists(strSavePath))
        {
            sUserInfo = JsonUtility.FromJson<_sUserInfo>(File.ReadAllText(strSavePath));
        }
    }

    public void SaveFile()
    {
        // Writes the whole struct as JSON and replaces any earlier file.
        File.WriteAllText(strSavePath, JsonUtility.ToJson(sUserInfo));
    }

    /// <summary>
    /// Line iID of Resources/Lang.txt, one string a line, loaded once.
    /// </summary>
    public string GetLangString(int iID)
    {
        if (m_astrLang == null)
        {
            // Removing "\r" first lets files with either line ending split alike. iID is a
            // zero-based index into the lines.
            m_astrLang = Resources.Load<TextAsset>("Lang").text.Replace("\r", "").Split('\n');
        }
        return m_astrLang[iID];
    }

    public void BM_PlaySoundEf(int iSound, float fDelay = 0f, bool bLoop = false)
    {
        // With no delay, the coroutine plays the clip before StartCoroutine returns.
        StartCoroutine(BM_CoPlaySoundEf(iSound, fDelay, bLoop));
    }

    private IEnumerator BM_CoPlaySoundEf(int iSound, float fDelay, bool bLoop)
    {
        if (fDelay > 0f)
        {
            yield return new WaitForSeconds(fDelay);
        }
        GetComponent<AudioSource>().PlayOneShot(m_aclipSound[iSound]);
    }

    public void OpenShop(GameObject goCaller)
    {
        cShopUI.gameObject.SetActive(true);
    }

    public void BM_SetUserGem(int iGem)
    {
        // Every gem change is written to the save file at once.
        sUserInfo.iGem = iGem;
        SaveFile();
    }

    public static void SetLayerRecursive(GameObject go, int iLayer)
    {
        go.layer = iLayer;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            SetLayerRecursive(go.transform.GetChild(i).gameObject, iLayer);
        }
    }
}
