/*
 * Cycles a Text label through a list of (int, string) options with next and previous buttons, and
 * raises Changed after each click. Init sets the options, title and start index. It must run
 * before any click, because Options is null until then and UpdateSelection reads its Count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionSelector : MonoBehaviour
{
    public List<KeyValuePair<int, string>> Options { get; private set; }

    public KeyValuePair<int, string> Selected
    {
        get
        {
            return this.Options[this.index];
        }
    }

    public Text TitleText;
    public Text SelectedText;

    public Button NextBtn;
    public Button PrevBtn;

    [Space]
    public bool WrapAround = true;

    private int index;

    void Start()
    {
        this.NextBtn.onClick.AddListener(this.OnNext);
        this.PrevBtn.onClick.AddListener(this.OnPrev);
    }

    private void OnNext()
    {
        this.index++;
        this.UpdateSelection();
        if (this.Changed != null)
        {
            this.Changed(this);
        }
    }

    private void OnPrev()
    {
        this.index--;
        this.UpdateSelection();
        if (this.Changed != null)
        {
            this.Changed(this);
        }
    }

    /// <summary>
    /// With WrapAround, one step past either end wraps: with 3 options, -1 becomes 2 and 3 becomes
    /// 0. The &lt; 0 check is needed because C# % keeps the sign. Without WrapAround the index is
    /// clamped, so OnNext and OnPrev still raise Changed when the selection didn't move.
    /// </summary>
    private void UpdateSelection()
    {
        if(this.WrapAround) {
            if(this.index < 0) {
                this.index += this.Options.Count;
            }
            this.index = this.index % this.Options.Count;
        }
        else {
            this.index = Mathf.Clamp(this.index, 0, this.Options.Count - 1);
        }

        this.SelectedText.text = this.Selected.Value;
    }

    public delegate void ChangedEventHandler(OptionSelector sender);

    public event ChangedEventHandler Changed;

    /// <summary>
    /// Unlike the buttons, Init does not raise Changed.
    /// </summary>
    public void Init(List<KeyValuePair<int, string>> options, string titleText, int startIndex)
    {
        this.index = startIndex;
        this.Options = options;
        this.TitleText.text = titleText;
        this.UpdateSelection();
    }
}
