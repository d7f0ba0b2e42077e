/*
 * Fills an NGUI grid with one prefab instance per product model and passes the grid's centering
 * events on as a signal. Init(collection) first runs the parameterless Init, which hooks
 * UICenterOnChild.onCenter to OnCenterGrid. It then rebuilds the children and repositions the
 * grid, and each later centering dispatches centerGrid with the centered object's Item_Product.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
    public class ViewLayout_Products: View_Layout
    {

        public GameObject itemPrefab;

        public UIGrid grid;

        public strange.extensions.signal.impl.Signal<Item_Product> centerGrid = new strange.extensions.signal.impl.Signal<Item_Product>();

        public void Init(System.Collections.Generic.Dictionary<string, Model_Product>.ValueCollection collection)
        {

            Init();

            if (grid && itemPrefab)
            {
                // Old children are cleared first so repeated calls do not stack duplicates; new
                // items follow the collection's enumeration order.
                ShadowTools.DestroyAllChildren( grid.gameObject);
                foreach (Model_Product product in collection)
                {
                    Item_Product itemProduct = NGUITools.AddChild(grid.gameObject, itemPrefab).GetComponent<Item_Product>();
                    itemProduct.Info = product;
                    itemProduct.header = product.stringHeader;
                    itemProduct.iconName = product.spriteName;
                }

                // Lays out the newly added children in the grid.
                grid.Reposition();

            }


        }
        public override void Init()
        {
            base.Init();

            if(grid )
            {
                UICenterOnChild centerOnChild = grid.GetComponent<UICenterOnChild> ();
                if( centerOnChild )
                {
                    centerOnChild.onCenter = OnCenterGrid;
                }
            }
        }

        void OnCenterGrid(GameObject centeredObject)
        {

            // If the centered object has no Item_Product, the signal carries null.
            centerGrid.Dispatch(centeredObject.GetComponent<Item_Product>());
        }

    }

}
