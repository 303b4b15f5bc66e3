/*
 * Shows one quest step: a text and numbered answer buttons. The first answer uses the serialized
 * button, and each further answer is a clone of it with the same parent. An answer's description
 * decides whether it can be chosen. A press passes the answer index to QuestCanvas.Instance.
 * Afterwards only the first button remains, showing the chosen text greyed and disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Сделан для представления квеста
/// </summary>
public class QuestTextBlock : MonoBehaviour
{
    [SerializeField]
    private Button m_Button;

    [SerializeField]
    private Button m_QuitButton;

    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private RectTransform m_imageBackground;

    private string[] buttonsText;
    
    public Button Button => m_Button;

    [SerializeField]
    private int m_ButtonShift = 85;

    /// <summary>
    /// Holds m_Button first, then the clones in answer order; the clones are destroyed after an
    /// answer is chosen.
    /// </summary>
    private List<GameObject> buttons = new List<GameObject>();
    
    public Text Text
    {
        get { return m_Text; }
    }

    public int ButtonShift
    {
        get { return m_ButtonShift; }
    }


    /// <summary>
    /// Функция добавления текста к блоку для аддитивных скриптов с самой страницей квеста
    /// </summary>
    /// <param name="text"> текст </param>
    public void AddText(string text)
    {
        m_Text.text += text;
    }

    /// <summary>
    /// Функция настройки блока квеста
    /// </summary>
    /// <param name="text"> текст </param>
    /// <param name="btnText"> кнопочки для взаимодействия с пользователем </param>
    public void SetTextBlock(string text, string[] btnText, string[] descriptions)
    {
        buttonsText = btnText;
        m_Text.text = text;
        for (int i = 0; i < buttonsText.Length; i++)
        {
            var isAvailable = TestDescription(descriptions[i]);
            if (i == 0)
            {
                m_Button.gameObject.GetComponentInChildren<Text>().text = (i+1) + ". " + buttonsText[i];
                m_Button.gameObject.GetComponent<QuestButton>().Number = i;
                buttons.Add(m_Button.gameObject);
                if (!isAvailable)
                {
                
                    m_Button.gameObject.SetActive(false);
                }
                else
                {
                
                    m_Button.gameObject.SetActive(true);
                }
                
            }
            else
            {
                GameObject button = Instantiate(m_Button.gameObject, m_Button.transform.position, m_Button.transform.rotation, m_Button.transform.parent);
                button.transform.localScale = Vector3.one;
                // A clone of a hidden first answer starts inactive, and its text is not found then.
                button.SetActive(true);
                Button btn = button.GetComponent<Button>();
                
                btn.gameObject.GetComponentInChildren<Text>().text = (i+1) + ". " +  buttonsText[i];
                button.GetComponent<QuestButton>().Number = i;
                buttons.Add(btn.gameObject);
                if (!isAvailable)
                {
                    btn.interactable = false;
                    btn.gameObject.GetComponentInChildren<Text>().color = new Color(161/255f, 161/255f,161/255f, 1);
                }
                else
                {
                    btn.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Reads semicolon-separated Key:value conditions. "Credits:100;Fuel:5" fails if money is below
    /// 100 or fuel is below 5. A negative Reputation needs reputation below it, so "Reputation:-10"
    /// passes at -15 and fails at -5. A positive value needs reputation above it, and 0 checks
    /// nothing. The first unknown key returns true at once, skipping later conditions. A known key
    /// whose value is missing or not an integer makes the indexing or Parse throw.
    /// </summary>
    private bool TestDescription(string str)
    {
        string[] desctiptors = str.Split(';');
        foreach (var descript in desctiptors)
        {
            string[] parts = descript.Split(':');
            switch (parts[0])
            {
                case "Credits":
                    if (Profile.SaveGameData.PlayerMoney < Int32.Parse(parts[1]))
                    {
                        return false;
                    }
                    
                    break;
                case "Fuel":
                    if (Profile.SaveGameData.Fuel < Int32.Parse(parts[1]))
                    {
                        return false;
                    }
                    break;
                case "Reputation":
                    if (Int32.Parse(parts[1]) > 0)
                    {
                        if (Profile.SaveGameData.PlayerReputation <= Int32.Parse(parts[1]))
                        {
                            return false;
                        }
                    }
                    else if (Int32.Parse(parts[1]) < 0)
                    {
                        if (Profile.SaveGameData.PlayerReputation >= Int32.Parse(parts[1]))
                        {
                            return false;
                        }
                    }
                    break;
                default:
                    return true;
            }
        }

        return true;
    }

    /// <summary>
    /// The empty arrays add no answers, so only the text and the quit button remain visible.
    /// </summary>
    public void SetFinalBlock(string text)
    {
        SetTextBlock(text, new string[0], new string[0]);
        m_Button.gameObject.SetActive(false);
        m_QuitButton.gameObject.SetActive(true);
    }

    public void SetTextBlock(string text)
    {
        m_Text.text = text;
    }

    public void PressExitButton()
    {
        QuestCanvas.Instance.ExitQuest();
    }

    
    /// <summary>
    /// The chosen text is read before SetAnswer builds the next block. Afterwards the first button
    /// shows that text without its number, greyed, with its EventTrigger and interactivity off, and
    /// every cloned answer is destroyed.
    /// </summary>
    public void PressQuestButton(int nm)
    {
        var btnTxt = buttonsText[nm];
        QuestCanvas.Instance.SetAnswer(buttonsText[nm], nm);
        if (buttonsText.Length < nm) return;
        for (int i = 0; i < buttons.Count; i++)
        {
            if (i == 0)
            {
                var btnText = m_Button.gameObject.GetComponentInChildren<Text>(true);
                btnText.text = btnTxt;
                btnText.color = Color.grey;
                if (m_Button != null)
                {
                    // A hidden first answer is shown again, as it now carries the chosen answer.
                    m_Button.gameObject.SetActive(true);
                    m_Button.GetComponent<EventTrigger>().enabled = false;
                    m_Button.interactable = false;
                }
            }
            else
            {
                Destroy(buttons[i]);
            }
        }
        
    }
}
