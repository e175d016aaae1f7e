/*
 * Fills one achievement row from values passed to Init. It finds its child widgets by path, writes
 * the name, description, progress bar and label, and sets the icon. Then it shows either the
 * finished mark or the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour
{
    [HideInInspector]
    public Text nameText;   //名字
    [HideInInspector]
    public Text infoText;
    [HideInInspector]
    public Slider slider;
    [HideInInspector]
    public Text sliderText;
    [HideInInspector]
    public Image infoImage;
    [HideInInspector]
    public Image okImage;

    /// <summary>
    /// The public fields are only assigned here, so they hold nothing until Init runs. Every child
    /// path must exist, or the GetComponent call on the missing transform throws.
    /// </summary>
    public void Init(string name, string info, float sliderFloat, string sliderStr,bool complete,Sprite infoSprite)
    {
        nameText = transform.Find("nameText").GetComponent<Text>();
        infoText = transform.Find("infoText").GetComponent<Text>();
        slider = transform.Find("Slider").GetComponent<Slider>();
        sliderText = transform.Find("sliderText").GetComponent<Text>();
        infoImage = transform.Find("state/infoIma").GetComponent<Image>();
        okImage = transform.Find("state/OK").GetComponent<Image>();

        Debug.Log("name : " + name + "   info : " + info + "   sliderFloa : " + sliderFloat + "   sliderStr : " + sliderStr+"   Complete : "+ complete);
        nameText.text = name;
        infoText.text = info;
        slider.value = sliderFloat;
        sliderText.text = sliderStr;
        infoImage.sprite = infoSprite;
        if (complete)
        {
            infoImage.gameObject.SetActive(false);
            okImage.gameObject.SetActive(true);
        }
        else
        {
            infoImage.gameObject.SetActive(true);
            okImage.gameObject.SetActive(false);
            // Only the row named 成就5, which AchievementPanel builds for index 4, shows the icon's
            // first child while unfinished. So the icon object needs at least one child.
            if (name == "成就5")
            {
                infoImage.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                infoImage.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }
}
