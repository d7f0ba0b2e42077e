/*
 * Holds the menu music source and background mesh filter; Init takes this object's AudioSource and
 * gives the filter a new dynamic mesh.
 */
using UnityEngine;

namespace MiroLor.Blitz.Menu
{
	public class ViewLayout_Background : View_Layout
	{
		public AudioSource mainTheme;
		public MeshFilter mfBackground;

		public float mainThemeVolume
		{
			set
			{
				if (mainTheme)
				{
					mainTheme.volume = value;
				}
			}
		}

		public override void Init()
		{
			base.Init();

			mainTheme = GetComponent<AudioSource>();
			// Keeps the theme's volume independent of the global listener volume.
			mainTheme.ignoreListenerVolume = true;

			if (mfBackground)
			{
				mfBackground.mesh = new Mesh();
				mfBackground.mesh.name = "Background";
				mfBackground.mesh.MarkDynamic();
			}
		}
	}
}
