/*
 * Alert popup: Show fills in the title and description and then opens it through BasePopup; the OK
 * button hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupAlert : BasePopup
{
    public Button ButtonOk;
    public Text TitleText;
    public Text DescText;

    public override void Start()
    {
        ButtonOk.onClick.AddListener(() => { Hide(); });
        // Base Start still wires the shared close buttons.
        base.Start();
    }

    private void Update()
    {

    }

    public void Show(string title = "", string desc = "")
    {
        Init(title, desc);
        base.Show();
    }

    public void Init(string title, string desc)
    {
        TitleText.text = title;
        DescText.text = string.Empty + desc;
    }
}
