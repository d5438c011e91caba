/*
 * Every frame, in edit mode too, copies the best-fit font size chosen by the sibling Text
 * component's generator into the public FontSize field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EduUtils.Visual
{
    [ExecuteInEditMode]
    public class ActualFontSize : MonoBehaviour
    {
        public float FontSize;
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            FontSize = GetComponent<Text>().cachedTextGenerator.fontSizeUsedForBestFit;
        }
    }
}
