/*
 * Holds the image, button and text of one cylinder cell for FrontCylinder to fill in.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UnityEngine.EventSystems;

namespace UnionBattleFront
{
    public class FrontCylinderCellView : EnhancedScrollerCellView
    {
        public Image img;
        public Button btn;

        public Text text;
    }
}
