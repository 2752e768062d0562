/*
 * Animated fever bar that keeps level and progress as one number, level*100 plus value, clamped to
 * 0–600. SetValue and SetZero move only the target. Update steps the shown value toward that
 * target and redraws through SetState, which picks sprites by SliderType name and sets the fill
 * and thumb height. The thumb hides once this bar and otherSlider together fill the width.
 */
using System.Collections;

using UnityEngine;

public class FeverSlider : MonoBehaviour
{
    /// <summary>
    /// Enum names are pasted into sprite names, so their order maps levels 0–5 to colors, and
    /// renaming one changes which sprite loads.
    /// </summary>
    public enum SliderType
    {
        Lv0_empty,
        Lv1_blue, Lv2_green, Lv3_orange, Lv4_purple, Lv5_red, max
    }

    public GameObject m_backGround;
    public GameObject m_thumbObj;

    public UISlider slider;

    public UISprite forgroundBkg_a;
    public UISprite forgroundBkg_b;

    public UISprite forground_a;
    public UISprite forground_b;
    
    private int m_currentValue=0;
    private int m_targetValue = 0;

    public UISlider otherSlider;

    public void SetValue(int level, int value)
    {
        m_targetValue = level * 100 + value;
        m_targetValue = Mathf.Clamp(m_targetValue, 0, 600);
    }

    public void SetZero()
    {
        // Drops to the start of the current level, e.g. 245 becomes 200.
        m_targetValue = m_targetValue - m_targetValue %100;
    }

    void SetState(int level, int value)
    {
        forground_b.spriteName = "DD_QiCao_" + ((SliderType)Mathf.Clamp(level, 0, 5)).ToString() + "_half_b";
        // The background uses the previous level's color under the current fill; level 0 gives
        // Lv0_empty for both, and level 6 clamps both to Lv5_red.
        forgroundBkg_b.spriteName = "DD_QiCao_" + ((SliderType)Mathf.Clamp(level - 1, 0, 5)).ToString() + "_half_b";

        forground_a.spriteName = "DD_QiCao_" + ((SliderType)Mathf.Clamp(level, 0, 5)).ToString() + "_half_a";
        forgroundBkg_a.spriteName = "DD_QiCao_" + ((SliderType)Mathf.Clamp(level - 1, 0, 5)).ToString() + "_half_a";

        

        float percent = (value / 100.0f);
        slider.sliderValue = percent;

        // Thumb height rises in a tent shape, 0 at either end and 30 at half: value 45 gives
        // (1-0.1)*30 = 27.
        m_thumbObj.transform.localPosition = (1 - Mathf.Abs((percent - 0.5f) * 2)) * new Vector3(0, 30, 0);

    }

	// Update is called once per frame
	void Update ()
    {
        if (m_targetValue > m_currentValue)
        {
            // Reaching the 600 cap is immediate, as is leaving it; every other change moves one
            // unit per frame, so 100 units take about 1.7 seconds at 60 fps.
            if (m_targetValue == 600)
            {
                m_currentValue = m_targetValue;
            }
            else
            {
                m_currentValue++;
            }
        }
        else if (m_targetValue < m_currentValue)
        {
            if (m_currentValue == 600)
            {
                m_currentValue = m_targetValue;
            }
            else
            {
                m_currentValue--;
            }
        }

        //base thumb
        m_thumbObj.SetActive(slider.sliderValue + otherSlider.sliderValue < 1);

        // Splits the combined value: 245 gives level 2 and value 45.
        SetState(m_currentValue/100, m_currentValue - m_currentValue / 100 * 100);
    }

    public IEnumerator PlayBkgHighlightEffect()
    {
        // Three cycles of fading out and back in, half a second each way, three seconds in all;
        // FeverCtrl starts it by name when the level changes.
        for(int i=0;i<3;i++)
        {
            TweenColor.Begin(forground_a.gameObject,0.5f,Color.clear);
            TweenColor.Begin(forground_b.gameObject,0.5f,Color.clear);
            TweenColor.Begin(forgroundBkg_a.gameObject,0.5f,Color.clear);
            TweenColor.Begin(forgroundBkg_b.gameObject,0.5f,Color.clear);
            yield return new WaitForSeconds(0.5f);
            TweenColor.Begin(forground_a.gameObject,0.5f,Color.white);
            TweenColor.Begin(forground_b.gameObject,0.5f,Color.white);
            TweenColor.Begin(forgroundBkg_a.gameObject,0.5f,Color.white);
            TweenColor.Begin(forgroundBkg_b.gameObject,0.5f,Color.white);
            yield return new WaitForSeconds(0.5f);
        }
    }

    public IEnumerator PlayBkgAnimation()
    {
        TweenColor.Begin(m_backGround, 0.5f, new Color(1,1,1,0));
        yield return new WaitForSeconds(0.5f);
        TweenColor.Begin(m_backGround, 0.5f, new Color(1,1,1,1));
        yield return new WaitForSeconds(0.5f);
        TweenColor.Begin(m_backGround, 0.5f, new Color(1,1,1,0));
        yield return new WaitForSeconds(0.5f);
        TweenColor.Begin(m_backGround, 0.5f, new Color(1,1,1,1));
        yield return new WaitForSeconds(0.5f);
        TweenColor.Begin(m_backGround, 0.5f, new Color(1,1,1,0));
        yield return new WaitForSeconds(0.5f);
        TweenColor.Begin(m_backGround, 0.5f, new Color(1,1,1,1));
        yield return new WaitForSeconds(0.5f);
    }
}
