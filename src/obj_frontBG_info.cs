/*
 * Shows the instruction panel inside the overlay in one of three languages. obj_frontBG supplies
 * the Text and Image widgets through setTexts, which colors them and applies menuUI's font.
 * changeBtncolor then uses textDatas.lang to pick the title, the body, and a language line with
 * the active choice highlighted. The panel sits at noTrans until an_bgShowOpen or showText moves
 * it back to its position at Start, and showText also starts the parent's readyScreen timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class obj_frontBG_info : MonoBehaviour {
    private Animator anime;
    public obj_frontBG uperObj;
    // 引用文本框对象
    private Text titleText, infoText, langText;
    private Image closeImage;
    Transform trans;
    private Vector2 showTrans, noTrans;
    private Total_datas textDatas;
    public obj_menuUI menuUI;
    /// <summary>
    /// Index 0 is Chinese, 1 Japanese and 2 English, matching the cases in changeBtncolor.
    /// </summary>
    private string[] titleContent = { "<b>游戏操作说明</b>", "<b>ゲームの操作説明</b>", "<b>Game Instructions</b>" };
    // 声明被显示的字符串
    private string[] infoContent = { "<size=18>感谢购买我们的游戏</size> \n <size=13>这是一款由个人基于爱好和兴趣而独立制作的游戏，希望您能够喜欢，游戏还在逐步开发和完善，如果有bug和各种问题，请向开发者反馈，我们会在后续更新中尽力修复。</size> \n\n移动：键盘 左右或AD键， 鼠标 点击屏幕左右侧 \n确认：键盘 空格、回车或c键， 鼠标 点击人物或人物上方\n取消：键盘 x或z键、esc键 \n对话：键盘 空格、回车或c键， 鼠标 点击对话文字框\n地图：键盘 m键，鼠标 点击左上角map", "<size=18>ゲームを買ってくれてありがとう</size> \n <size=13>これは個人で作ったゲームです、ぜひ楽しんでください、ゲームはまだ徐々に開発し、改善されています、バグや様々な問題がある場合は、開発者にフィードバックしてください、我々はその後のアップデートで修正するように努めます。</size>\n <size=13>移動: キーボード 左、右、AD、マウスで画面の左側または右側をクリックする\n確認: キースペース、リターンまたはcキー、マウスクリック人物または人物の上\n中止: xキーまたはzキー、escキー\n対話: キーボードのスペース、リターンまたはcキー、マウスは対話のボックスをクリックします\n地図: キーボードのmキー、マウスクリック左上角map</size>", "<size=18>Thanks for buying our game</size> \n <size=13>This is our first indie game, We hope you can enjoy it. The game is still being developed and improved gradually. If there are any bugs or problems, please give feedback to the developer, and we will try our best to fix them in subsequent updates。</size>\n\n <size=13><color=#ff1020ff>Sorry, the English text of the game is not finished yet, we will update it in a later version.</color></size>\n<size=13>move: left or rigth keys, A or D keys \ncheck or confirm: space key, enter key, C key\ncancel: X or Z keys\nmap: M key\nmenu: ESC or I keys</size>" };

    // Start is called before the first frame update
    void Start () {
        anime = GetComponent<Animator> ();
        trans = GetComponent<Transform> ();
        // Captured before the panel is moved off-screen, so showTrans keeps the visible spot.
        showTrans = trans.localPosition;
        noTrans = new Vector2 (1000f, 1000f);
        anime.speed = 0f;
        textDatas = GameObject.FindGameObjectWithTag ("datasOn").GetComponent<Total_datas> ();
        trans.localPosition = noTrans;
    }
    public void an_bgShowOpen () {
        trans.localPosition = showTrans;
        anime.Play ("frontBG", 0, 0f);
        anime.speed = 1f;
    }
    public void an_bgShowClose () {
        anime.Play ("frontBG", 0, 0.2f);
        anime.speed = 1f;
    }
    public void setTexts (Text title, Text info, Text language, Image image) {
        titleText = title;
        infoText = info;
        langText = language;
        closeImage = image;
        titleText.color = new Color (0f, 0f, 0f, 1f);
        infoText.color = new Color (0f, 0f, 0f, 1f);
        langText.color = new Color (0f, 0f, 0f, 1f);
        closeImage.color = new Color (1f, 1f, 1f, 1f);
        updateFonts ();
    }
    private void updateFonts () {
        titleText.font = menuUI.useFont;
        infoText.font = menuUI.useFont;
        langText.font = menuUI.useFont;
    }
    public void changeBtncolor () {
        updateFonts ();
        // A lang value outside 0 to 2 leaves the previous texts in place, though the fonts are
        // still refreshed.
        switch (textDatas.lang) {
            case 0:
                langText.text = "Language:     English     Japanese     <color=#ff1020ff>Chinese</color>";
                titleText.text = titleContent[0];
                infoText.text = infoContent[0];
                break;
            case 1:
                langText.text = "Language:     English     <color=#ff1020ff>Japanese</color>     Chinese";
                titleText.text = titleContent[1];
                infoText.text = infoContent[1];
                break;
            case 2:
                langText.text = "Language:     <color=#ff1020ff>English</color>     Japanese     Chinese";
                titleText.text = titleContent[2];
                infoText.text = infoContent[2];
                break;
        }

    }
    void showText () {
        trans.localPosition = showTrans;
        uperObj.readyScreen ();
        // Texts are refreshed on each show, so a language change takes effect on the next opening.
        changeBtncolor ();
    }
    void noTexts () {
        trans.localPosition = noTrans;
    }
    void completedShow () {
        uperObj.closedShow ();
    }
    void stopAnim () {
        anime.speed = 0;
    }
    public void an_bgPassOpen () {
    }
    public void an_bgPassClose () {
    }
}
