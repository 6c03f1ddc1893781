// Stand-in for Unity's UnityEngine.UI.Dropdown: a list of options with the chosen index (value); captionText shows the chosen option.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, setting value raises no onValueChanged event here; it only clamps the index
    /// and refreshes the caption text.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        public Text captionText { get; set; }

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; RefreshShownValue(); }
        }

        // Kept within the options, as Unity.
        public int value
        {
            get { return m_Value; }
            set
            {
                m_Value = m_Options.Count == 0 ? 0 : Mathf.Max(0, Mathf.Min(value, m_Options.Count - 1));
                RefreshShownValue();
            }
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (Object.isNull(captionText)) return;
            captionText.text = m_Value < m_Options.Count && m_Options[m_Value] != null ? m_Options[m_Value].text : "";
        }
    }
}
