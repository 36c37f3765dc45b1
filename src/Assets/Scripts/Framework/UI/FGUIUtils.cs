using FairyGUI;

namespace Assets.Scripts.Framework.UI
{
    public static class FGUIUtils
    {
        /// <summary>
        /// Puts a FairyGUI object, and a component's children with it, on a sorting layer and order.
        /// </summary>
        public static void SetSortLayerName(GObject obj, string layerName, int order)
        {
            var meshRenderer = obj.displayObject.graphics.meshRenderer;
            meshRenderer.sortingLayerName = layerName;
            meshRenderer.sortingOrder = order;
            GComponent com = obj.asCom;
            if (com != null)
            {
                for (int i = 0; i < com.numChildren; i++)
                {
                    SetSortLayerName(com.GetChildAt(i), layerName, order);
                }
            }
        }
    }
}
