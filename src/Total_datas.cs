/*
 * Holds the game's serializable data shapes and a component that survives scene loads and parses
 * bundled JSON text assets into lookup lists for one language. getTextInfo parses every asset,
 * then keeps the menus, girls, talks and status strings for the current language code. Action and
 * movie lists are taken whole, whatever the language. The find methods scan these lists by name or
 * id and return the last match, or null. getGirlIs also scans savedInfo, so a saved girl replaces
 * a bundled girl with the same id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persisted state: the chosen language code and the girls as last stored; Total_datas.getGirlIs
/// prefers these entries over the parsed ones.
/// </summary>
[System.Serializable]
public class Save
{
    public int lang = 1;
    public List<Girl> allGirls = new List<Girl>();
}
/// <summary>
/// Lets a save file name only the types that a Save holds, so a changed file builds nothing else.
/// </summary>
public class SaveBinder : System.Runtime.Serialization.SerializationBinder
{
    /// <summary>
    /// Compares typeName with the full names of three types only; any other name makes
    /// deserialization fail with SerializationException, and assemblyName is not consulted.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        foreach (System.Type type in new[] { typeof(Save), typeof(Girl), typeof(List<Girl>) })
            if (type.FullName == typeName) return type;
        throw new System.Runtime.Serialization.SerializationException("A save holds no " + typeName);
    }
}
//action
[System.Serializable]
public class Actions
{
    public string actName;
    public string option;//setvalue/plus
    public int step;
}

//menu.json
[System.Serializable]
public class MenuOptions
{
    public string name;
    public string text;
    public Actions act;
}

[System.Serializable]
public class Menus
{
    public string menu;
    public int lenth;
    public string type;
    public List<MenuOptions> content;
}
[System.Serializable]
public class Allmenus
{
    public List<Menus> menus_cn;
    public List<Menus> menus_jp;
    public List<Menus> menus_en;
}



//talk.json
[System.Serializable]
public class Alltalks
{
    public List<Talks> talks;
}
[System.Serializable]
public class Talks
{
    public List<Talking> talkList;
    public bool alreay;//this conversation already read.
    public int replyFrom;
    public string talk;
    public Actions act;
}

[System.Serializable]
public class Talking
{
    public int id;
    public string name;
    public string text;
    public int pic;

}

//girls.json


[System.Serializable]
public class Girl
{
    public int id;
    public string name;
    public int age;
    public string job;
    public string status;
    public int health;
    public int crazy;
    public int happy;
    public bool inUFO;
    public bool live;
    public bool noLimbs;
    public bool inAction;
    public int actProcess;
    public int talking;
    public int cellId;
    public int toolId;
    public string actionName;

}

[System.Serializable]
public class Allgirls
{
    public List<Girl> girls_cn;
    public List<Girl> girls_jp;
    public List<Girl> girls_en;
}
[System.Serializable]
public class Movie
{
    public string name;
    public List<float> stpes;
}
[System.Serializable]
public class AllMovies
{
    public List<Movie> movies;
    public LanSt stss;
}

[System.Serializable]
public class LanSt
{
    public List<string> cn;
    public List<string> jp;
    public List<string> en;
}

//actions.json
[System.Serializable]
public class ToolAc
{
    public string actionName;
    public List<float> anmiStep;
    public Actions afterAction;
    public Actions act;
    public List<string> talkList;
}

[System.Serializable]
public class AllActs
{
    public List<ToolAc> toolactions;
}

public class Total_datas : MonoBehaviour
{

    /// <summary>
    /// Text assets read by getTextInfo; each one must be assigned before Awake runs, or parsing
    /// fails at startup.
    /// </summary>
    public TextAsset menusJson;
    public TextAsset talksJson_cn;
    public TextAsset talksJson_jp;
    public TextAsset talksJson_en;
    public TextAsset girlsJson;
    public TextAsset actsJson;
    public TextAsset moviesJson;
    /// <summary>
    /// Views for the current language, filled by getTextInfo; every reload replaces them with new
    /// objects, so references held elsewhere keep pointing at the old ones.
    /// </summary>
    public List<Menus> menuslist;
    public List<Talks> talkslist;
    public List<Girl> girlslist;
    public List<ToolAc> actslist;
    public List<Movie> movieslist;
    public List<string> stss;
    public bool isloaded;
    public Save savedInfo;
    /// <summary>
    /// Language code: 0, 1 and 2 select the cn, jp and en lists; any other value leaves the menu,
    /// girl and status lists as they were.
    /// </summary>
    public int lang = 1;
    /// <summary>
    /// Parses the default language at startup and keeps this object across scene loads; isloaded is
    /// false after Awake regardless of the parse.
    /// </summary>
    void Awake()
    {
        lang = 1;
        getTextInfo();
        isloaded = false;
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// Changing language reparses every asset, so talk flags such as alreay that setAlreadyTalk has
    /// set go back to their JSON values.
    /// </summary>
    public void setLang(int n = 1)
    {
        lang = n;
        getTextInfo();
    }

    void getTextInfo()
    {
        Allmenus allmenus = JsonUtility.FromJson<Allmenus>(menusJson.text);
        // The talks list of this placeholder is null; it is only kept when lang is outside 0..2,
        // and talkslist then becomes null.
        Alltalks alltalks = new Alltalks();
        Allgirls allgirls = JsonUtility.FromJson<Allgirls>(girlsJson.text);
        AllActs allacts = JsonUtility.FromJson<AllActs>(actsJson.text);
        // One asset supplies both the movie list and the per-language status strings that
        // getStatus reads.
        AllMovies allstss = JsonUtility.FromJson<AllMovies>(moviesJson.text);
        switch (lang)
        {
            case 0:
                {
                    alltalks = JsonUtility.FromJson<Alltalks>(talksJson_cn.text);

                    menuslist = allmenus.menus_cn;
                    girlslist = allgirls.girls_cn;
                    stss = allstss.stss.cn;
                    break;
                }
            case 1:
                {
                    alltalks = JsonUtility.FromJson<Alltalks>(talksJson_jp.text);
                    menuslist = allmenus.menus_jp;
                    girlslist = allgirls.girls_jp;
                    stss = allstss.stss.jp;
                    break;
                }
            case 2:
                {
                    alltalks = JsonUtility.FromJson<Alltalks>(talksJson_en.text);
                    menuslist = allmenus.menus_en;
                    girlslist = allgirls.girls_en;
                    stss = allstss.stss.en;
                    break;
                }
        }

        talkslist = alltalks.talks;
        actslist = allacts.toolactions;
        movieslist = allstss.movies;

    }




    /// <summary>
    /// Scans the whole list without stopping, so with duplicate menu names the last one wins;
    /// returns null when nothing matches.
    /// </summary>
    public Menus getMenuIs(string nameis)
    {
        Menus found = null;
        foreach (Menus menu in menuslist)
        {
            if (menu.menu == nameis)
            {
                found = menu;
            }
        }
        return found;
    }


    public Talks getTalkIs(string nameis)
    {
        Talks found = null;

        foreach (Talks talk in talkslist)
        {
            if (talk.talk == nameis)
            {
                found = talk;
            }
        }
        return found;
    }

    /// <summary>
    /// Flags every talk with this name, not only the first.
    /// </summary>
    public void setAlreadyTalk(string nameis)
    {

        foreach (Talks talk in talkslist)
        {
            if (talk.talk == nameis)
            {
                talk.alreay = true;
            }
        }
    }
    /// <summary>
    /// Bundled girls are checked first and then savedInfo.allGirls, which must be non-null; a saved
    /// girl with the same id replaces the bundled match, and within each list the last match wins.
    /// </summary>
    public Girl getGirlIs(int idis)
    {
        Girl found = null;
        foreach (Girl girl in girlslist)
        {
            if (girl.id == idis)
            {
                found = girl;
            }
        }
        foreach (Girl girl in savedInfo.allGirls)
        {
            if (girl.id == idis)
            {
                found = girl;
            }
        }
        return found;
    }
    public ToolAc getActionIs(string nameis)
    {
        ToolAc found = null;
        foreach (ToolAc action in actslist)
        {
            if (action.actionName == nameis)
            {
                found = action;
            }
        }
        return found;
    }
    public Movie getMovieIs(string nameis)
    {
        Movie found = null;
        foreach (Movie movie in movieslist)
        {
            if (movie.name == nameis)
            {
                found = movie;
            }
        }
        return found;
    }
    /// <summary>
    /// process indexes the current language's status strings directly; a value outside 0..Count-1
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public string getStatus(int process)
    {
        return stss[process];
    }
}
