using UnityEngine;

namespace MiroLor.Blitz.Game
{
	/// <summary>
	/// Mediator for the level overlay. It builds one Item_Building per building when the map loads,
	/// and shows its panel only during Gameplay.
	/// </summary>
	public class MediatorLayout_LevelUI :  Mediator_Layout
	{
		/// <summary>
		/// [DataModel] Данные по уровню
		/// </summary>	
		[Inject] public Model_Level      modelLevel   { set; get; }



        /// <summary>
        /// [Signal] Переключение лайаутов
        /// </summary>
        [Inject] public Signal_SwitchLayout switchLayout { get; set; }


        /// <summary>
        /// [View] Головной экран
        /// </summary>
        [Inject] public ViewLayout_LevelUI view { set; get; }


        public override void OnRegister()
        {
            base.OnRegister();

            // Инциализация вьюхи карты
            view.Init( );


            // Слушаем сигналы модели переключения лайаутов
            switchLayout.Listener += OnSwitchLayout ;

            // Слушаем сигнал о загрузке и создании карты на уровне
            modelLevel.levelLoaded.Listener += OnLoadedMap ;

            // Init is called a second time here, after the listeners are attached.
            view.Init();
        }


        public override void OnRemove()
        {
            base.OnRemove();

            // Перестаем слушать сигналы модели переключения лайаутов
            switchLayout.Listener -= OnSwitchLayout ;

            // Перестаем слушать сигнал о загрузке и создании карты на уровне
            modelLevel.levelLoaded.Listener -= OnLoadedMap ;
        }



        /// <summary>
        /// Rebuilds the overlay from scratch on each load. Old items are destroyed first, so a
        /// reload never duplicates them.
        /// </summary>
        void OnLoadedMap()
        {
            GameObject itemPrefab  = view.itemPrefab ;
            GameObject itemsCanvas = view.root.gameObject  ;
			
            // If the prefab or the canvas is missing, the overlay is left as it was.
            if( itemsCanvas && itemPrefab )
            {
                ShadowTools.DestroyAllChildren( itemsCanvas ) ;

                foreach( LevelVO_Building building in modelLevel.listOfBuildings )
                {
                    GameObject itemObject = NGUITools.AddChild( itemsCanvas, itemPrefab ) ;
					// The prefab must carry an Item_Building component.
					Item_Building item = itemObject.GetComponent< Item_Building >();
					item.Init(building);
                    // The shared selection and radius effects come from the view and are set after
                    // Init.
                    item.fxBuildingSelect = view.fxBuildingSelect ;
                    item.fxBuildingRadius = view.fxBuildingRadius ;
					item.transform.localPosition = building.position ;
					// Reset the scale, because AddChild under a scaled canvas could otherwise give
					// items the wrong size.
					item.transform.localScale    = Vector3.one ;
                }
            }
        }



        void OnSwitchLayout( Enum_Layout layout )
        {
            switch( layout )
			{
				case Enum_Layout.Gameplay : 
					view.ShowPanelMain();
					break ;

				default : 
					view.HidePanelMain();
					break ;
			}
        }
    }


	


	
}
