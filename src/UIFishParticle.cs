/*
 * Switches a reward effect between three visual tiers by turning child objects on and off and
 * swapping the main texture on child renderers. OnInit finds every child and loads every texture
 * once, guarded by bInit. Awake calls it, and since it is public, other code may call it earlier.
 * Each UpdateEffectLevel method applies one complete tier, so the tier called last decides the
 * look. All three keep Flare_Horizontal_Yellow and Cirlce_purple hidden.
 */
using UnityEngine;

public class UIFishParticle : MonoBehaviour 
{
	/// <summary>
	/// Child objects that the tiers show or hide. FireWork_12Red and FireWork_6Red hold the deepest
	/// nodes of their paths, not the FireWork_12 and FireWork_6 roots.
	/// </summary>
	GameObject Flare_Horizontal_Yellow ;
	GameObject Cirlce_purple ;
	GameObject FireWork_7 ;
	GameObject FireWork_1 ;
	GameObject FireWork_12Red ;
	GameObject FireWork_6Red ;

	/// <summary>
	/// Textures from the Resources/Effect folder and the renderers that receive them. The colour
	/// word in a renderer name is only part of its child path; each tier assigns its own colour.
	/// </summary>
	Texture2D Spark_White ;
	Renderer _renderer_Spark_purple ;
	Texture2D Spark_Yellow ;
	Texture2D Square2_White ;
	Texture2D Square2_Yellow ;
	Renderer _renderer_Spark_Square_purple ;
	Texture2D Effect_light1 ;
	Texture2D Effect_light2 ;
	Renderer _renderer_Flare_Circle_light ;
    Texture2D Effect_Flare_Circle_Green ;
	Texture2D Effect_Flare_Circle_Blue ;
	Texture2D Effect_Flare_Circle_Red ;
    Renderer _renderer_Flare_Circle_purple ;
	Texture2D Spark_Green ;
	Texture2D Spark_Blue ;
	Texture2D Spark_Red ;
    Renderer _renderer_FireWork_12_Spark_Red ;
  	Renderer _renderer_FireWork_12_Spark_Red_Spark_Red ;
    Renderer _renderer_FireWork_6_Spark_Red ;
    Renderer _renderer_FireWork_6_Spark_Red_Spark_Red ;
  	Renderer _renderer_FireWork_6_Spark_Red_Spark_Red_Spark_Red ;
    Renderer _renderer_FireWork_1_Spark_White ;
  	Renderer _renderer_FireWork_1_Spark_White_Spark_White ;
    Renderer _renderer_FireWork_1_Spark_White_Spark_White_Spark_White ;
    Texture2D Effect_Square2_Green ;
    Texture2D Effect_Square2_Blue ;
    Texture2D Effect_Square2_Red ;
	Renderer _renderer_FireWork_12_Spark_Red_Square_Red ;
	/// <summary>
	/// Set by the first OnInit call, so later calls return at once and the lookups and loads run
	/// only once per component.
	/// </summary>
	bool bInit ;

	/// <summary>
	/// Runs the lookups at wake time, so the tier methods can be called afterwards without an
	/// explicit OnInit.
	/// </summary>
	void Awake()
	{
		OnInit() ;
	}

	public void OnInit()
	{
		if ( bInit) return ;
		bInit = true ;

		Flare_Horizontal_Yellow = Misc.FindChild(this.transform,"Flare_Horizontal_Yellow") ;
		Cirlce_purple = Misc.FindChild(this.transform,"Cirlce_purple") ;
		FireWork_7 = Misc.FindChild(this.transform,"FireWork_7") ;
		FireWork_1 = Misc.FindChild(this.transform,"FireWork_1") ;
		// This path is also used for _renderer_FireWork_12_Spark_Red_Square_Red, so SetActive here
		// hides only that Square_Red leaf while its Spark_Red parents stay visible.
		FireWork_12Red = Misc.FindChild(this.transform,"FireWork_12/Spark_Red/Square_Red") ;
		FireWork_6Red = Misc.FindChild(this.transform,"FireWork_6/Spark_Red/Spark_Red/Spark_Red") ;

		// Resources.Load returns null when no asset exists at the path, and the tier methods would
		// then assign that null as the texture.
		Spark_White = Resources.Load<Texture2D>("Effect/Spark_White") ;
		Spark_Yellow = Resources.Load<Texture2D>("Effect/Spark_Yellow") ;
		_renderer_Spark_purple = Misc.FindChild<Renderer>(this.transform,"Spark_purple") ;
		Square2_White = Resources.Load<Texture2D>("Effect/Square2_White") ;
		Square2_Yellow = Resources.Load<Texture2D>("Effect/Square2_Yellow") ;
		_renderer_Spark_Square_purple = Misc.FindChild<Renderer>(this.transform,"Spark_Square_purple") ;
		Effect_light1 = Resources.Load<Texture2D>("Effect/light1") ;
		// Effect_light2 is loaded from Effect/light0 and is used only by tier 3; tiers 1 and 2 use
		// Effect_light1.
		Effect_light2 = Resources.Load<Texture2D>("Effect/light0") ;
		_renderer_Flare_Circle_light = Misc.FindChild<Renderer>(this.transform,"Flare_Circle_light") ;
		
		Effect_Flare_Circle_Green = Resources.Load<Texture2D>("Effect/Flare_Circle_Green") ;
		Effect_Flare_Circle_Blue = Resources.Load<Texture2D>("Effect/Flare_Circle_Blue") ;
		Effect_Flare_Circle_Red = Resources.Load<Texture2D>("Effect/Flare_Circle_Red") ;
		_renderer_Flare_Circle_purple = Misc.FindChild<Renderer>(this.transform,"Flare_Circle_purple") ;
		Spark_Green = Resources.Load<Texture2D>("Effect/Spark_Green") ;
		Spark_Blue = Resources.Load<Texture2D>("Effect/Spark_Blue") ;
		Spark_Red = Resources.Load<Texture2D>("Effect/Spark_Red") ;
		// Each level of the nested Spark_Red chain is looked up separately because every tier
		// recolours all levels, not just the top one.
		_renderer_FireWork_12_Spark_Red = Misc.FindChild<Renderer>(this.transform,"FireWork_12/Spark_Red") ;
       	_renderer_FireWork_12_Spark_Red_Spark_Red = Misc.FindChild<Renderer>(this.transform,"FireWork_12/Spark_Red/Spark_Red") ;
       	_renderer_FireWork_6_Spark_Red = Misc.FindChild<Renderer>(this.transform,"FireWork_6/Spark_Red") ;
       	_renderer_FireWork_6_Spark_Red_Spark_Red = Misc.FindChild<Renderer>(this.transform,"FireWork_6/Spark_Red/Spark_Red") ;
       	_renderer_FireWork_6_Spark_Red_Spark_Red_Spark_Red = Misc.FindChild<Renderer>(this.transform,"FireWork_6/Spark_Red/Spark_Red/Spark_Red") ;
        _renderer_FireWork_1_Spark_White = Misc.FindChild<Renderer>(this.transform,"FireWork_1/Spark_White") ;
      	_renderer_FireWork_1_Spark_White_Spark_White = Misc.FindChild<Renderer>(this.transform,"FireWork_1/Spark_White/Spark_White") ;
       	_renderer_FireWork_1_Spark_White_Spark_White_Spark_White = Misc.FindChild<Renderer>(this.transform,"FireWork_1/Spark_White/Spark_White/Spark_White") ;
        Effect_Square2_Green = Resources.Load<Texture2D>("Effect/Square2_Green") ;
       	Effect_Square2_Blue = Resources.Load<Texture2D>("Effect/Square2_Blue") ;
       	Effect_Square2_Red = Resources.Load<Texture2D>("Effect/Square2_Red") ;
		_renderer_FireWork_12_Spark_Red_Square_Red = Misc.FindChild<Renderer>(this.transform,"FireWork_12/Spark_Red/Square_Red") ;
	}

	/// <summary>
	/// Lowest tier: only the deepest FireWork_6 spark is shown, and the recoloured parts get green
	/// and white. The FireWork_1 renderers are left alone because FireWork_1 is hidden here, so
	/// they keep whatever an earlier tier set.
	/// </summary>
	public void UpdateEffectLevel1( )
	{
		Flare_Horizontal_Yellow.SetActive(false) ;
		Cirlce_purple.SetActive(false) ;
		FireWork_7.SetActive(false) ;
		FireWork_1.SetActive(false) ;
		FireWork_12Red.SetActive(false) ;
		FireWork_6Red.SetActive(true) ;

		// Renderer.material gives each renderer its own material copy on first use, so these swaps
		// change only this effect.
		_renderer_Spark_purple.material.mainTexture = Spark_White ;
		_renderer_Spark_Square_purple.material.mainTexture = Square2_White ; 
		_renderer_Flare_Circle_light.material.mainTexture = Effect_light1 ;
		_renderer_Flare_Circle_purple.material.mainTexture = Effect_Flare_Circle_Green ;
		_renderer_FireWork_12_Spark_Red.material.mainTexture = Spark_Green ;
		_renderer_FireWork_12_Spark_Red_Spark_Red.material.mainTexture = Spark_Green ;
		_renderer_FireWork_6_Spark_Red.material.mainTexture = Spark_Green ;
		_renderer_FireWork_6_Spark_Red_Spark_Red.material.mainTexture = Spark_Green ;
		_renderer_FireWork_6_Spark_Red_Spark_Red_Spark_Red.material.mainTexture = Spark_Green ;
		_renderer_FireWork_12_Spark_Red_Square_Red.material.mainTexture = Effect_Square2_Green ;
	}

	/// <summary>
	/// Middle tier: FireWork_1 and the FireWork_12 square are also shown, and the coloured parts
	/// switch to blue.
	/// </summary>
	public void UpdateEffectLevel2( )
	{
		Flare_Horizontal_Yellow.SetActive(false) ;
		Cirlce_purple.SetActive(false) ;
		FireWork_7.SetActive(false) ;
		FireWork_1.SetActive(true) ;
		FireWork_12Red.SetActive(true) ;
		FireWork_6Red.SetActive(true) ;

		_renderer_Spark_purple.material.mainTexture = Spark_White ;
		_renderer_Spark_Square_purple.material.mainTexture = Square2_White ; 
		_renderer_Flare_Circle_light.material.mainTexture = Effect_light1 ;
		_renderer_Flare_Circle_purple.material.mainTexture = Effect_Flare_Circle_Blue ;
		_renderer_FireWork_12_Spark_Red.material.mainTexture = Spark_Blue ;
		_renderer_FireWork_12_Spark_Red_Spark_Red.material.mainTexture = Spark_Blue ;
		_renderer_FireWork_6_Spark_Red.material.mainTexture = Spark_Blue ;
		_renderer_FireWork_6_Spark_Red_Spark_Red.material.mainTexture = Spark_Blue ;
		_renderer_FireWork_6_Spark_Red_Spark_Red_Spark_Red.material.mainTexture = Spark_Blue ;
		_renderer_FireWork_12_Spark_Red_Square_Red.material.mainTexture = Effect_Square2_Blue ;
		// FireWork_1 is visible from this tier up, so its three chained renderers are set here, to
		// white.
		_renderer_FireWork_1_Spark_White.material.mainTexture = Spark_White ;
		_renderer_FireWork_1_Spark_White_Spark_White.material.mainTexture = Spark_White ;
		_renderer_FireWork_1_Spark_White_Spark_White_Spark_White.material.mainTexture = Spark_White ;
	}

	/// <summary>
	/// Top tier: FireWork_7 is also shown, the coloured parts turn red, and the parts that were
	/// white in tiers 1 and 2 turn yellow.
	/// </summary>
	public void UpdateEffectLevel3( )
	{
		Flare_Horizontal_Yellow.SetActive(false) ;
		Cirlce_purple.SetActive(false) ;
		FireWork_7.SetActive(true) ;
		FireWork_1.SetActive(true) ;
		FireWork_12Red.SetActive(true) ;
		FireWork_6Red.SetActive(true) ;

		_renderer_Spark_purple.material.mainTexture = Spark_Yellow ;
		_renderer_Spark_Square_purple.material.mainTexture = Square2_Yellow ; 
		_renderer_Flare_Circle_light.material.mainTexture = Effect_light2 ;
		_renderer_Flare_Circle_purple.material.mainTexture = Effect_Flare_Circle_Red ;
		_renderer_FireWork_12_Spark_Red.material.mainTexture = Spark_Red ;
		_renderer_FireWork_12_Spark_Red_Spark_Red.material.mainTexture = Spark_Red ;
		_renderer_FireWork_6_Spark_Red.material.mainTexture = Spark_Red ;
		_renderer_FireWork_6_Spark_Red_Spark_Red.material.mainTexture = Spark_Red ;
		_renderer_FireWork_6_Spark_Red_Spark_Red_Spark_Red.material.mainTexture = Spark_Red ;
		_renderer_FireWork_12_Spark_Red_Square_Red.material.mainTexture = Effect_Square2_Red ;
		_renderer_FireWork_1_Spark_White.material.mainTexture = Spark_Yellow ;
		_renderer_FireWork_1_Spark_White_Spark_White.material.mainTexture = Spark_Yellow ;
		_renderer_FireWork_1_Spark_White_Spark_White_Spark_White.material.mainTexture = Spark_Yellow ;

	}
 


}
