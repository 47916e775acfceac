using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// With this attribute Awake and LateUpdate also run in the editor, which is why Awake checks
/// Application.isPlaying before discarding the stored mesh.
/// </summary>
[ExecuteInEditMode]
[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
public class tk2dDynamicText : MonoBehaviour {
	
	#region Enums
	/// <summary>
	/// SetAnchor reads the row (Upper, Middle, Lower) for the vertical shift and the column (Left,
	/// Right, Center), together with eTextAlignment, for the horizontal shift.
	/// </summary>
	public enum eTextAnchor
	{
		UpperLeft=0,
		UpperRight,
		UpperCenter,
		MiddleLeft,
		MiddleRight,
		MiddleCenter,
		LowerLeft,
		LowerRight,
		LowerCenter
	}
	public enum eTextAlignment
	{
		Left=0,
		Right,
		Center
	}
	public enum eFontType{
		Dynamic=0,
		Static
	}
	#endregion
	
	#region TextProperty
	/// <summary>
	/// Serialized settings the mesh is built from; the component's properties write into these
	/// fields and RefreshMesh, CreateCharacter and the layout methods read them directly.
	/// </summary>
	[System.Serializable]
	public class TextProperty
	{
		public eFontType fontType = eFontType.Dynamic;
		public Font font;
		public Material customFillMaterial = null;
		
		public string text = "Hello World!";
		/// <summary>
		/// fontSize is the pixel size at which glyphs are requested and measured, size the output
		/// line height; every glyph metric is scaled by size/fontSize, so 24 and 24 give a factor
		/// of 1 and size 24 with fontSize 48 gives 0.5.
		/// </summary>
		public int fontSize = 24; 
		public float size = 24f;
		public float charSpacing = 1f;
		public float lineSpacing = 1f;
		
		/// <summary>
		/// A value of 0 turns that kind of wrapping off in GetText; when maxWidth is above 0 it is
		/// used and maxChar is ignored.
		/// </summary>
		public int maxChar=0;
		public int maxWidth=0;
		
		public eTextAnchor textAnchor = eTextAnchor.UpperLeft;
		public eTextAlignment textAlignment = eTextAlignment.Left;
		
		public int orderLayer=0;
		
		public Color textColor = Color.white;
		public bool gradientSwitch = false;
		public Color fontColorTop = Color.white;
		public Color fontColorBottom = Color.white;
		
		public bool enableShadow = false;
		public Color shadowColor = new Color(0f, 0f, 0f,1f);
		/// <summary>
		/// Multiplied by size*0.1 in CreateCharacter, so the default (0,-1,0) at size 24 puts the
		/// shadow 2.4 units below the text.
		/// </summary>
		public Vector3 shadowDistance = new Vector3(0f,-1f,0f);
		
		public bool enableOutline = false;
		public Color outlineColor = new Color(0f,0f,0f,1f);
		/// <summary>
		/// Outline copies are offset along four unit directions times this width times size*0.1; at
		/// the defaults that is 0.3*2.4 = 0.72 units.
		/// </summary>
		public float outLineWidth = 0.3f;
		public bool highQualityOutline = false;
	}
	[HideInInspector] public TextProperty textProperty = new TextProperty();
	#endregion
	
	#region Variables
	//general
	private Mesh textMesh;
	private MeshFilter textMeshFilter;
	private Material fontMaterial;
	private Renderer textRenderer;
	
	//handling
	private char[] textChars;
	/// <summary>
	/// Raised by setters that change layout; LateUpdate clears it and rebuilds once, so several
	/// setter calls in one frame cost a single rebuild.
	/// </summary>
	private bool dirtyUpdateSwitch = false;
	/// <summary>
	/// Raised by OrderLayer; LateUpdate clears it and copies OrderLayer to the renderer's
	/// sortingOrder.
	/// </summary>
	private bool layerUpdateSwitch = false;
	
	private List<int> lineBreakCharCounter = new List<int>();
	/// <summary>
	/// Per line, the sum of glyph advance widths in font pixel units before scaling; it places each
	/// glyph's x and gives SetAlignment and SetAnchor the line widths.
	/// </summary>
	private List<float> lineBreakAccumulatedDistance = new List<float>();
	/// <summary>
	/// Line that CreateCharacter is filling; after the main pass it equals the line count minus
	/// one, which SetAnchor uses for the vertical shift.
	/// </summary>
	private int currentLineBreak;
	/// <summary>
	/// Sum of the vertical centres of the pass's glyphs; SetAnchor divides it by the character
	/// count to get an average centre height.
	/// </summary>
	private float heightSum=0;
	/// <summary>
	/// Centre height of the last glyph that counted, reused for spaces, periods and commas.
	/// </summary>
	private float lastHeightSumIncrement=0;
	/// <summary>
	/// The character with code 10, the same as '\n'; AnalizeText puts it in place of each
	/// backslash-n pair.
	/// </summary>
	private char lineBreakChar = System.Convert.ToChar(System.Byte.Parse("10"));
	
	//data
	[HideInInspector] public bool guiChanged = false;
	/// <summary>
	/// Sized in RefreshMesh by characters times passes: four entries per character for vertices,
	/// UVs and colours, six for triangle indices, with pass p in the block starting at p ×
	/// characters × 4.
	/// </summary>
	private Vector3[] finalVertices;
	private int[] finalTriangles;
	private Vector2[] finalUv;
	private Vector2[] finalUv2;
	private Color[] finalColors;
	
	/// <summary>
	/// Colours handed to CreateCharacter for the main pass, set through SetColorTop and
	/// SetColorBottom so the forced alpha is applied.
	/// </summary>
	private Color colorTop;
	private Color colorBottom;
	//long packger use, to coloring text by width
	public bool forceAlphaSwitch = false;
	/// <summary>
	/// Alpha that replaces the alpha of each colour given to the colour setters while
	/// forceAlphaSwitch is on.
	/// </summary>
	private float forceAlphaValue = 0.0f;
	
	/// <summary>
	/// Line count from the last wrapping pass in GetText; the branch without wrapping leaves it as
	/// it was.
	/// </summary>
	private int lineCount = 1;
	/// <summary>
	/// Colour per character index of the main pass, filled by GetColors from the tags and shifted
	/// by ColorSort whenever GetText inserts a break; RefreshMesh switches colour at each key.
	/// </summary>
	private Dictionary<int, Color> textColors = new Dictionary<int, Color>();
	/// <summary>
	/// Scratch table ColorSort fills before copying back, since textColors cannot change keys while
	/// it is enumerated.
	/// </summary>
	private Dictionary<int, Color> textColorsByExchange = new Dictionary<int, Color>();
	
	/// <summary>
	/// Size per character index, filled by GetFontSizes from [NNN] tags.
	/// </summary>
	private Dictionary<int, int> textSizes = new Dictionary<int, int>();
	
	/// <summary>
	/// Selects which pass range GetInitialVertexToColorize and GetFinalVertexToColorize return.
	/// </summary>
	enum eTextComponent
	{
		Main=0,
		Shadow,
		Outline
	}
	
	/// <summary>
	/// Backing field for CachedRenderer, filled on first access.
	/// </summary>
	private Renderer _cachedRenderer;
	#endregion
	
	#region Get & Set
	public string Text
	{
		get{
			return textProperty.text;
		}
		set{
			// GetText strips colour tags, wraps and filters the value; the mesh is rebuilt now and
			// the dirty flag makes LateUpdate rebuild it once more.
			textProperty.text = GetText(value);
			RefreshMesh(true);
			
			dirtyUpdateSwitch = true;
		}
	}
	public eFontType FontType{
		get{
			return textProperty.fontType;
		}
		set{
			textProperty.fontType = value;
		}
	}
	
	public Font FontFile
	{
		get{
			return textProperty.font;
		}
		set{
			// The old font stops calling back before the new one is taken.
			RemoveEvent();
			textProperty.font = value;
			ChangeFont();
		}
	}
	public Material CustomFillMaterial
	{
		get{
			return textProperty.customFillMaterial;
		}
		set{
			textProperty.customFillMaterial = value;
			
			dirtyUpdateSwitch = true;
		}
	}
	
	public int FontSize
	{
		get{
			return textProperty.fontSize;
		}
		set{
			textProperty.fontSize = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public float Size{
		get{
			return textProperty.size;
		}
		set{
			textProperty.size = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public int MaxChar{
		get{
			return textProperty.maxChar;
		}
		set{
			textProperty.maxChar = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public int MaxWidth{
		get{
			return textProperty.maxWidth;
		}
		set{
			textProperty.maxWidth = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public eTextAnchor TextAnchor{
		get{
			return textProperty.textAnchor;
		}
		set{
			textProperty.textAnchor = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public eTextAlignment TextAlignment{
		get{
			return textProperty.textAlignment;
		}
		set{
			textProperty.textAlignment = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public float CharSpacing{
		get{
			return textProperty.charSpacing;
		}
		set{
			textProperty.charSpacing = value;
			
			dirtyUpdateSwitch = true;
		}
	}
	
	public float LineSpacing{
		get{
			return textProperty.lineSpacing;
		}
		set{
			textProperty.lineSpacing = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public int OrderLayer{
		get{
			return textProperty.orderLayer;
		}
		set{
			textProperty.orderLayer = value;
			// Only flags the change; sortingOrder is written in LateUpdate or by UpdateLayer.
			layerUpdateSwitch = true;
		}
	}
	
	public Color TextColor{
		get{
			return textProperty.textColor;
		}
		set{
			textProperty.textColor = value;
			
			// With forced alpha the stored colour keeps the forced value, not the caller's alpha.
			if(forceAlphaSwitch)
			{
				textProperty.textColor.a = forceAlphaValue;
			}
			
			// With the gradient off the text colour becomes both top and bottom colour of the main
			// pass; with it on, only the stored value changes and FontColorTop and FontColorBottom
			// decide the colours.
			if(!GradientSwitch)
			{
			 	SetColor(textProperty.textColor);
			}
		}
	}
	
	public bool GradientSwitch{
		get{
			return textProperty.gradientSwitch;
		}
		set{
			textProperty.gradientSwitch = value;
		}
	}
		
	public Color FontColorTop
	{
		get{
			return textProperty.fontColorTop;
		}
		set{
			textProperty.fontColorTop = value;
			
			// Only with the gradient on is the mesh recoloured here; otherwise the value is stored
			// and RefreshMesh uses it at the next rebuild.
			if(GradientSwitch) 
			{
				if(forceAlphaSwitch)
				{
					textProperty.fontColorTop.a = forceAlphaValue;
				}
			
				SetColor(textProperty.fontColorTop, textProperty.fontColorBottom);
			}
		}
	}
	
	public Color FontColorBottom
	{
		get{
			return textProperty.fontColorBottom;
		}
		set{
			textProperty.fontColorBottom = value;
			
			if(GradientSwitch)
			{
				if(forceAlphaSwitch)
				{
					textProperty.fontColorBottom.a = forceAlphaValue;
				}
			
				SetColor(textProperty.fontColorTop, textProperty.fontColorBottom);
			}
		}
	}
	
	public bool EnableShadow{
		get{
			return textProperty.enableShadow;
		}
		set{
			textProperty.enableShadow = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public Color ShadowColor{
		get{
			return textProperty.shadowColor;
		}
		set{
			textProperty.shadowColor = value;
			
			if(forceAlphaSwitch)
			{
				textProperty.shadowColor.a = forceAlphaValue;
			}
			
			// Rewrites the first pass's vertex colours in place; RefreshMesh also reads
			// shadowColor, so the change survives later rebuilds.
			SetShadowColor(textProperty.shadowColor);
		}
	}
	
	public Vector3 ShadowDistance{
		get{
			return textProperty.shadowDistance;
		}
		set{
			textProperty.shadowDistance = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public bool EnableOutline{
		get{
			return textProperty.enableOutline;
		}
		set{
			textProperty.enableOutline = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	public Color OutlineColor{
		get{
			return textProperty.outlineColor;
		}
		set{
			textProperty.outlineColor = value;
			
			if(forceAlphaSwitch)
			{
				textProperty.outlineColor.a = forceAlphaValue;
			}
			
			// Rewrites the outline passes' vertex colours in place; later rebuilds read the same
			// stored value.
			SetOutlineColor(textProperty.outlineColor);
		}
	}
	
	public float OutLineWidth{
		get{
			return textProperty.outLineWidth;
		}
		set{
			textProperty.outLineWidth = value;
			dirtyUpdateSwitch = true;
		}
	}
	public bool HighQualityOutline{
		get{
			return textProperty.highQualityOutline;
		}
		set{
			textProperty.highQualityOutline = value;
			dirtyUpdateSwitch = true;
		}
	}
	
	/// <summary>
	/// Feeds colorTop, which the main pass hands to CreateCharacter; with forced alpha on, the
	/// given alpha is replaced.
	/// </summary>
	public void SetColorTop(Color colorTop)
	{
		this.colorTop = colorTop;
	
		if(forceAlphaSwitch)
		{
			this.colorTop.a = forceAlphaValue;
		}
	}
	
	public void SetColorBottom(Color colorBottom)
	{
		this.colorBottom = colorBottom;
	
		if(forceAlphaSwitch)
		{
			this.colorBottom.a = forceAlphaValue;
		}
	}
	
	public void SetForceAlphaSwitch(bool forceAlphaSwitch)
	{
		this.forceAlphaSwitch = forceAlphaSwitch;
	}
	
	public bool GetForceAlphaSwitch()
	{
		return forceAlphaSwitch;
	}
	
	/// <summary>
	/// Turns forced alpha on as a side effect; only colours set after this call get the new alpha,
	/// and existing vertex colours are left unchanged.
	/// </summary>
	public void SetForceAlphaValue(float forceAlphaValue)
	{
		SetForceAlphaSwitch(true);
		this.forceAlphaValue = forceAlphaValue;
	}
	#endregion
	
	#region EventFunction
	void Awake(){	
		
		// In the editor the mesh held by the MeshFilter is destroyed so CacheTextVars below
		// creates a new one for this object instead of reusing the serialized mesh.
		if(!Application.isPlaying)
		{
			textMeshFilter = GetComponent<MeshFilter>();
			if(textMeshFilter != null){
				textMesh = textMeshFilter.sharedMesh;
				DestroyImmediate(textMesh);
				textMesh = null;
			}
		
		}
		
		// CacheTextVars must supply the mesh and renderer before RefreshMesh writes to them, and
		// InitialLayer reads the renderer's sorting order afterwards.
		RegisterEvent();
		CacheTextVars();
		RefreshMesh(true);
	
		InitialLayer();
	}
	
	void OnEnable(){
		RefreshMesh(true);
	}
	
	void OnDestroy(){
		RemoveEvent();		
	}
	
	/// <summary>
	/// Subscribes FontTexureRebuild to the current font's texture-rebuild event; removing first
	/// means repeated calls leave a single subscription.
	/// </summary>
	void RegisterEvent()
	{
		if(textProperty!=null)
		{
			if(textProperty.font != null)
			{
				RemoveEvent();
				textProperty.font.textureRebuildCallback+=FontTexureRebuild;			
			}
		}
	}
	
	void RemoveEvent()
	{
		if(textProperty.font != null)
		{
			textProperty.font.textureRebuildCallback-=FontTexureRebuild;
		}
			
	}
	#endregion
	
	#region Basic_Function
	/// <summary>
	/// Finds or adds the MeshFilter and renderer and makes sure a shared mesh exists, then sets
	/// materials: a custom fill material gets the font's texture as its main texture, and shadow or
	/// outline need two material slots for the two submeshes from SetTrianglesForMultimesh. A
	/// custom fill material requires textProperty.font to be set.
	/// </summary>
	public void CacheTextVars(){
		textMeshFilter = GetComponent<MeshFilter>();
		 
		if(textMeshFilter == null){
			textMeshFilter = gameObject.AddComponent<MeshFilter>();
		}
		
		textMesh = textMeshFilter.sharedMesh;
		
		// The new mesh is named from the object name and instance ID and stored as the filter's
		// shared mesh, so later calls find and reuse it.
		if(textMesh == null){
			textMesh = new Mesh();
			textMesh.name = gameObject.name + GetInstanceID();
			textMeshFilter.sharedMesh = textMesh;
		}
		
		textRenderer = GetComponent<Renderer>();
		
		if(textRenderer == null){
			textRenderer = gameObject.AddComponent<MeshRenderer>();
		}
		
		if(textProperty.customFillMaterial != null)
		{
			if(textProperty.enableShadow || textProperty.enableOutline)
			{
				// The array only grows when fewer than two slots exist; sharedMaterial below then
				// sets slot 0 and leaves an existing slot 1 as it was.
				if(textRenderer.sharedMaterials.Length<2)
				{
					textRenderer.sharedMaterials = new Material[2]{textProperty.customFillMaterial,textProperty.customFillMaterial};
				}
				textProperty.customFillMaterial.mainTexture = textProperty.font.material.mainTexture;
				textRenderer.sharedMaterial = textProperty.customFillMaterial;
			}else
			{
				textProperty.customFillMaterial.mainTexture = textProperty.font.material.mainTexture;
				textRenderer.sharedMaterial = textProperty.customFillMaterial;
			}
		}else if(textRenderer.sharedMaterials == null){
			textRenderer.sharedMaterials = new Material[1]{textProperty.font.material} ;
		}else{
			textRenderer.sharedMaterials = new Material[1]{textRenderer.sharedMaterial} ;
		}
	}
	
	/// <summary>
	/// Rebuilds every array from textProperty: requests glyphs when asked, converts escapes, sizes
	/// the arrays for the enabled passes, writes the shadow pass, the four outline passes and the
	/// main pass in that order while aligning each, then anchors and uploads. This pass order must
	/// match GetInitialVertexToColorize, GetFinalVertexToColorize and SetTrianglesForMultimesh.
	/// </summary>
	void RefreshMesh(bool updateTexureInfo){
		if(updateTexureInfo)
		{
			RequestCharactersInTexture(textProperty.text, textProperty.fontSize);
		}
		
		textChars = null;
		textChars = textProperty.text.ToCharArray();
		
		AnalizeText();
		
		// Pass counts: main only 1, shadow 2, outline 5 (four directions plus main), both 6;
		// passes numbers the pass just written for SetAlignment and starts at 0.
		int passes = 0;
		int totalPasses=1; //base pass
		if(textProperty.enableShadow && textProperty.enableOutline){
			totalPasses= 6+passes; 
		}
		else if(textProperty.enableOutline){
			totalPasses = 5+passes;
		}
		else if(textProperty.enableShadow){
			totalPasses = 1+passes+1;
		}
		
		// Sizes follow the character count after AnalizeText, so an escaped break costs one quad
		// slot; a break character's slot keeps its default values.
		finalVertices = new Vector3[textChars.Length*4*totalPasses];
		finalTriangles = new int[textChars.Length*6*totalPasses];
		finalUv  = new Vector2[textChars.Length*4*totalPasses];
		finalUv2 = new Vector2[textChars.Length*4*totalPasses];	
		finalColors = new Color[textChars.Length*4*totalPasses];
		
		// Running slot across all passes; each pass writes the next block of textChars.Length
		// slots.
		int originalPosition = 0;
		
		if(textProperty.enableShadow){
			ResetHelperVariables();
			foreach (char character in textChars){ 
				CreateCharacter(character, originalPosition, textProperty.shadowDistance, textProperty.shadowColor, textProperty.shadowColor);
				originalPosition++;
			}
			SetAlignment(passes++);
		}
		
		// Angles 0, 90, 180 and 270 degrees give four outline passes offset right, up, left and
		// down.
		if(textProperty.enableOutline){
			float divisions = 90.0f;
			for(float j=0;j<360.0f;j+=divisions){
				
				Vector3 offsetPosition = Vector3.right;
				offsetPosition.x = Mathf.Cos(j*Mathf.Deg2Rad);
				offsetPosition.y = Mathf.Sin(j*Mathf.Deg2Rad);
				ResetHelperVariables();
				foreach (char character in textChars){ 
					CreateCharacter(character, originalPosition, offsetPosition*textProperty.outLineWidth, textProperty.outlineColor, textProperty.outlineColor);
					originalPosition++;
				} 
				SetAlignment(passes++);
			}
		}
		
		// The main pass starts from fresh line data, and the values it leaves behind are what
		// SetAnchor reads after the loop.
		ResetHelperVariables();
		
		//color setting
		SetColorTop(textProperty.fontColorTop);	
		SetColorBottom(textProperty.fontColorBottom);
		
		int mainPassStart = originalPosition;
		foreach (char character in textChars){ 
			
			//text with multiple color
			if(textColors!=null && textColors.Count >0)
			{
				foreach(KeyValuePair<int, Color> item in textColors)
				{
					// A matching key switches the colour. It stays in effect for following
					// characters until another key matches. Keys count from the main pass's
					// first character.
					if(originalPosition-mainPassStart==item.Key)
					{
						SetColorTop(item.Value);	
						SetColorBottom(item.Value);
					}
				}
			}else
			{
				// Without tags the top and bottom colours are reset to the font colours for every
				// character.
				SetColorTop(textProperty.fontColorTop);	
				SetColorBottom(textProperty.fontColorBottom);
			}
			
			//create character
			CreateCharacter(character, originalPosition, Vector3.zero, colorTop, colorBottom);
			originalPosition++;
		}
		// Each SetAlignment call must follow its own pass, before ResetHelperVariables clears that
		// pass's line widths.
		SetAlignment(passes++);
		
		//affect final mesh
		if(textMesh!=null) {
			// Clearing first drops the old triangles so a vertex array of another length does not
			// clash with them; vertices are set before triangles for the same reason.
			textMesh.Clear();
			
			// SetAnchor shifts finalVertices in place, so it must run before they are assigned to
			// the mesh.
			SetAnchor();
			
			textMesh.vertices = finalVertices;
			textMesh.uv = finalUv;
			textMesh.uv2 = finalUv2;
			
			// Only a custom fill material with shadow or outline splits the mesh into two
			// submeshes; every other case uses one triangle list.
			if(textProperty.customFillMaterial != null)
			{
				if(textProperty.enableShadow || textProperty.enableOutline)
				{
					SetTrianglesForMultimesh();
				}else
				{
					textMesh.triangles = finalTriangles;
				}
					
			}else
			{
				textMesh.triangles = finalTriangles;
			}
			
			textMesh.colors = finalColors;
		}
	}
	
	void ResetHelperVariables(){
		lineBreakAccumulatedDistance.Clear();
		lineBreakCharCounter.Clear();
		
		currentLineBreak = 0;
		
		heightSum = 0f;
		lastHeightSumIncrement = 0f;
	}
	
	/// <summary>
	/// Replaces each backslash followed by n with lineBreakChar one at a time: the array is rebuilt
	/// one shorter and the scan restarts after each replacement, ending when a full scan finds
	/// none. For example a, backslash, n, b becomes a, line break, b.
	/// </summary>
	void AnalizeText(){
		bool substitutionMade = true;
		while(substitutionMade){
			substitutionMade = false;
			
			for(int i=0;i<textChars.Length;i++)
			{
				if(textChars[i] == '\\' && i+1<textChars.Length && textChars[i+1] == 'n')
				{
					char[] auxiliaryCharArray = new char[textChars.Length-1];
					
					int auxCounter = 0;
					for(int j=0;j<textChars.Length;j++){
						if(j==i){
							auxiliaryCharArray[auxCounter] = lineBreakChar;
							auxCounter++;
						}else{
							if(j==i+1){
								// Advancing j skips the n and copies the character after it
								// instead.
								j++;
								// When n was the last character nothing is left to copy.
								if(j>=textChars.Length){
									continue;					
								}
							}
							auxiliaryCharArray[auxCounter] = textChars[j];
							auxCounter++; 
						}
					}
					
					textChars = auxiliaryCharArray;
					substitutionMade = true;
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Writes the quad for one character into slot arrayPosition (positions, triangle indices, UVs,
	/// uv2 with a custom fill material, colours) and updates the current pass's line data used by
	/// SetAlignment and SetAnchor.
	/// </summary>
	void CreateCharacter(char character, int arrayPosition, Vector3 offset, Color colorTop, Color colorBottom){
		
		if(lineBreakAccumulatedDistance.Count==0){
			lineBreakAccumulatedDistance.Add(0);
		}
		if(lineBreakCharCounter.Count==0){
			lineBreakCharCounter.Add(0);
		}
		
		CharacterInfo ch = new CharacterInfo();
		// Any character the font cannot supply at fontSize, lineBreakChar included, starts a new
		// line instead of drawing: the new line's counter starts at the current cumulative count,
		// its width at 0, and the slot is not written.
		if(!textProperty.font.GetCharacterInfo( character, out ch, textProperty.fontSize)){
			lineBreakCharCounter.Add(lineBreakCharCounter[currentLineBreak]);
			
			lineBreakAccumulatedDistance.Add(0);
			currentLineBreak++;
			return;
		}
		
		// Counted only for glyphs that are drawn.
		lineBreakCharCounter[currentLineBreak]++;
		
		float normalizedSize = textProperty.size/textProperty.fontSize;
		// Offsets are given in units of size*0.1.
		offset *= textProperty.size*0.1f;
		
		float characterWidth = ch.vert.width*normalizedSize;
		float characterHeight = ch.vert.height*normalizedSize;
		
		Vector2 normalizedLowerLeft = new Vector2(ch.vert.x, ch.vert.y)*normalizedSize;
		
		// Spaces, periods and commas (ASCII and full-width comma) add the last glyph's centre
		// height instead of their own, so their boxes do not shift the average used by SetAnchor.
		if(character != ' ' && character != '.' && character != ','  && character != '，'){
			heightSum += (ch.vert.y + ch.vert.height*0.5f)*normalizedSize;
			lastHeightSumIncrement = (ch.vert.y + ch.vert.height*0.5f)*normalizedSize;
		}else{
			heightSum += lastHeightSumIncrement;
		}
		// x is the line's advance so far, scaled and multiplied by charSpacing; y drops by
		// size*lineSpacing per line, e.g. the third line (currentLineBreak 2) at size 24 and
		// spacing 1 sits 48 units lower.
		Vector3 lineBreakOffset = new Vector3(lineBreakAccumulatedDistance[currentLineBreak]*normalizedSize*textProperty.charSpacing, -textProperty.size*currentLineBreak*textProperty.lineSpacing,0);
		
		// Both branches give the same positions, corners ordered upper right, upper left, lower
		// left, lower right; only the UV order differs for flipped glyphs.
		if(ch.flipped){
			finalVertices[(arrayPosition*4)]   = new Vector3(normalizedLowerLeft.x+characterWidth,normalizedLowerLeft.y+characterHeight,0f) + offset + lineBreakOffset;
			finalVertices[(arrayPosition*4)+1] = new Vector3(normalizedLowerLeft.x		 ,normalizedLowerLeft.y+characterHeight,0f) + offset + lineBreakOffset;
			finalVertices[(arrayPosition*4)+2] = new Vector3(normalizedLowerLeft.x		   ,normalizedLowerLeft.y,0f) + offset + lineBreakOffset;
			finalVertices[(arrayPosition*4)+3] = new Vector3(normalizedLowerLeft.x+characterWidth,normalizedLowerLeft.y,0f) + offset + lineBreakOffset;
		}else{
			finalVertices[(arrayPosition*4)]   = new Vector3(normalizedLowerLeft.x+characterWidth,normalizedLowerLeft.y+characterHeight,0f) + offset + lineBreakOffset;
			finalVertices[(arrayPosition*4)+1] = new Vector3(normalizedLowerLeft.x		 ,normalizedLowerLeft.y+characterHeight,0f) + offset + lineBreakOffset;
			finalVertices[(arrayPosition*4)+2] = new Vector3(normalizedLowerLeft.x		   ,normalizedLowerLeft.y,0f) + offset + lineBreakOffset;
			finalVertices[(arrayPosition*4)+3] = new Vector3(normalizedLowerLeft.x+characterWidth,normalizedLowerLeft.y,0f) + offset + lineBreakOffset;	
		}
		// The advance is ch.width in font pixels; scaling happens when the next glyph's x is
		// computed.
		lineBreakAccumulatedDistance[currentLineBreak] += ch.width;
		
		// Two triangles per quad, 0-1-2 and 0-2-3, indexing this slot's four vertices.
		finalTriangles[(arrayPosition*6)+0] = (arrayPosition*4)+0;
		finalTriangles[(arrayPosition*6)+1] = (arrayPosition*4)+1;
		finalTriangles[(arrayPosition*6)+2] = (arrayPosition*4)+2;
		finalTriangles[(arrayPosition*6)+3] = (arrayPosition*4)+0;
		finalTriangles[(arrayPosition*6)+4] = (arrayPosition*4)+2;
		finalTriangles[(arrayPosition*6)+5] = (arrayPosition*4)+3;
		
		// Flipped glyphs take a different UV corner order for the same four vertices.
		if(ch.flipped) {
			finalUv[(arrayPosition*4)]   = new Vector2(ch.uv.x,ch.uv.y + ch.uv.height);
			finalUv[(arrayPosition*4)+1] = new Vector2(ch.uv.x,ch.uv.y);
			finalUv[(arrayPosition*4)+2] = new Vector2(ch.uv.x+ch.uv.width,ch.uv.y);
			finalUv[(arrayPosition*4)+3] = new Vector2(ch.uv.x+ch.uv.width,ch.uv.y + ch.uv.height);
		} else {
			finalUv[(arrayPosition*4)]   = new Vector2(ch.uv.x + ch.uv.width, ch.uv.y);
			finalUv[(arrayPosition*4)+1] = new Vector2(ch.uv.x, ch.uv.y);
			finalUv[(arrayPosition*4)+2] = new Vector2(ch.uv.x, ch.uv.y + ch.uv.height);
			finalUv[(arrayPosition*4)+3] = new Vector2(ch.uv.x + ch.uv.width, ch.uv.y + ch.uv.height);
		}
		
		
		// uv2 holds each corner's layout position including the pass offset, so a custom fill
		// material can map across the text; SetAnchor does not shift uv2.
		if(textProperty.customFillMaterial != null)
		{
			Vector2 offsetVector = new Vector2(offset.x,offset.y);
			Vector2 lineBreakOffsetVector = new Vector2(lineBreakOffset.x,lineBreakOffset.y);
			finalUv2[(arrayPosition*4)]   = new Vector2(normalizedLowerLeft.x+characterWidth, normalizedLowerLeft.y+characterHeight)+offsetVector+lineBreakOffsetVector;
			finalUv2[(arrayPosition*4)+1] = new Vector2(normalizedLowerLeft.x		 , normalizedLowerLeft.y+characterHeight)+offsetVector+lineBreakOffsetVector;
			finalUv2[(arrayPosition*4)+2] = new Vector2(normalizedLowerLeft.x		   , normalizedLowerLeft.y)+offsetVector+lineBreakOffsetVector;
			finalUv2[(arrayPosition*4)+3] = new Vector2(normalizedLowerLeft.x+characterWidth, normalizedLowerLeft.y)+offsetVector+lineBreakOffsetVector;
		}
		
		// Vertices 0 and 1 take colorBottom and 2 and 3 colorTop; SetColor uses the same per-quad
		// order when recolouring.
		finalColors[(arrayPosition*4)]   = colorBottom;
		finalColors[(arrayPosition*4)+1] = colorBottom;
		finalColors[(arrayPosition*4)+2] = colorTop;
		finalColors[(arrayPosition*4)+3] = colorTop;
	}
	
	/// <summary>
	/// Moves every vertex of every pass by one offset. Horizontally it compensates the per-line
	/// shift SetAlignment already made, using the widest line: e.g. Left anchor with Right
	/// alignment has lines ending at x 0, and adding maxX × size/fontSize moves the widest line's
	/// start to 0. Vertically it subtracts the average glyph centre and, for Middle and Lower, adds
	/// half or all of the block height.
	/// </summary>
	void SetAnchor(){
		Vector2 anchorOffset = Vector2.zero;
		
		// maxX is the widest line of the main pass in font pixels, since the main pass's line data
		// is what is still held.
		float maxX = 0;
		for(int i=0;i<lineBreakAccumulatedDistance.Count;i++){
			if(lineBreakAccumulatedDistance[i]>maxX){
				maxX = lineBreakAccumulatedDistance[i];
			}
		}
		
		switch(textProperty.textAnchor){
		case eTextAnchor.UpperLeft:
		case eTextAnchor.MiddleLeft:
		case eTextAnchor.LowerLeft:
			switch(textProperty.textAlignment){
			case eTextAlignment.Left:
				anchorOffset.x = 0;
				break;
			case eTextAlignment.Right:
				anchorOffset.x = maxX*(textProperty.size/textProperty.fontSize);
				break;
			case eTextAlignment.Center:						
				anchorOffset.x += maxX*0.5f*(textProperty.size/textProperty.fontSize);
				break;
			}		
			break;
		case eTextAnchor.UpperRight:
		case eTextAnchor.MiddleRight:
		case eTextAnchor.LowerRight:
			switch(textProperty.textAlignment){
			case eTextAlignment.Left:				
				anchorOffset.x -= maxX*(textProperty.size/textProperty.fontSize);
				break;
			case eTextAlignment.Right:				
				anchorOffset.x = 0f;
				break;
			case eTextAlignment.Center:						
				anchorOffset.x -= maxX*0.5f*(textProperty.size/textProperty.fontSize);
				break;
			}
			break;
		case eTextAnchor.UpperCenter:
		case eTextAnchor.MiddleCenter:
		case eTextAnchor.LowerCenter:
			anchorOffset.x = 0;
			switch(textProperty.textAlignment){
			case eTextAlignment.Left:
				anchorOffset.x -= maxX*textProperty.size*0.5f/textProperty.fontSize;
				break;
			case eTextAlignment.Right:
				anchorOffset.x = maxX*0.5f*(textProperty.size/textProperty.fontSize);
				break;
			case eTextAlignment.Center:						
				anchorOffset.x = 0f;
				break;
			}
			break;
		}
		
		// Example: size 24, lineSpacing 1 and three lines (currentLineBreak 2) add 24 for Middle
		// anchors and 48 for Lower anchors on top of the average-centre shift.
		if(textProperty.textAnchor==eTextAnchor.UpperLeft || textProperty.textAnchor==eTextAnchor.UpperRight || textProperty.textAnchor==eTextAnchor.UpperCenter){
			anchorOffset.y = -heightSum/textChars.Length;
		}else if(textProperty.textAnchor==eTextAnchor.MiddleCenter || textProperty.textAnchor==eTextAnchor.MiddleLeft || textProperty.textAnchor==eTextAnchor.MiddleRight){
			anchorOffset.y = -(heightSum/textChars.Length) + textProperty.size*currentLineBreak*textProperty.lineSpacing*0.5f;
		}else if(textProperty.textAnchor==eTextAnchor.LowerLeft || textProperty.textAnchor==eTextAnchor.LowerRight || textProperty.textAnchor==eTextAnchor.LowerCenter){
			anchorOffset.y = -heightSum/textChars.Length + textProperty.size*currentLineBreak*textProperty.lineSpacing;
		}
		
		for(int i=0;i<finalVertices.Length;i++){
			finalVertices[i].x += anchorOffset.x;
			finalVertices[i].y += anchorOffset.y;
		}
	}
	
	/// <summary>
	/// Shifts each line of one pass left by its full width (Right) or half width (Center), scaled
	/// by size/fontSize; Left leaves it. pass selects the block starting at pass × characters × 4.
	/// </summary>
	void SetAlignment(int pass){
		int passOffset = pass*textChars.Length*4;
		
		float alignmentOffset = 0;		
		for(int i=0;i<lineBreakCharCounter.Count;i++){
			switch(textProperty.textAlignment){
				case eTextAlignment.Left:
					break;
				case eTextAlignment.Right:
					alignmentOffset = -lineBreakAccumulatedDistance[i]*(textProperty.size/textProperty.fontSize);
					break;
				case eTextAlignment.Center:						
					alignmentOffset = -lineBreakAccumulatedDistance[i]*0.5f*(textProperty.size/textProperty.fontSize);
					break;
			}
			
			int initialCharOfPreviousLine = 0;
			if(i>0){
				initialCharOfPreviousLine = lineBreakCharCounter[i-1]*4;
			}
			
			int finalCharOfLine = (lineBreakCharCounter[i]*4)-1;
			for(int j=initialCharOfPreviousLine+(i*4)+passOffset;j<=finalCharOfLine+(i*4)+passOffset;j++){
				finalVertices[j].x += alignmentOffset;
			}
		}
	}
	
	/// <summary>
	/// Splits finalTriangles into two submeshes: index is the number of effect passes (shadow 1,
	/// outline 4, both 5). The main pass's indices, the last characters × 6, go to submesh 1 and
	/// all effect passes go to submesh 0, matching the two material slots CacheTextVars prepares.
	/// </summary>
	void SetTrianglesForMultimesh()
	{
		int index = 0;
		if(textProperty.enableOutline && textProperty.enableShadow)
		{
			index=5;
		}else if(textProperty.enableOutline)
		{
			index=4;
		}else if(textProperty.enableShadow)
		{
			index=1;
		}
		
		int indexBegin = index*6*textChars.Length;
		int[] triangles1 = new int[textChars.Length*6];

		int counter = 0;
		for(int i=indexBegin;i<finalTriangles.Length;i++)
		{
			triangles1[counter] = finalTriangles[i];
			counter++;
		}
		counter = 0;
		int indexEnd = textChars.Length*index*6;
		int[] triangles2 = new int[indexEnd];
		for(int i=0;i<indexEnd;i++)
		{
			triangles2[counter] = finalTriangles[i];
			counter++;
		}
		
		textMeshFilter.sharedMesh.subMeshCount=2;
		textMeshFilter.sharedMesh.SetTriangles(triangles1, 1);
		textMeshFilter.sharedMesh.SetTriangles(triangles2, 0);
	}
	
	/// <summary>
	/// Re-caches components, clears the mesh and rebuilds it, giving the renderer the font material
	/// when it has none; unlike ForceUpdate it does this for static fonts too.
	/// </summary>
	public void RefreshMeshEditor()
	{
		CacheTextVars();	
		
		if(textMesh!=null)
		{
			textMesh.Clear();
		}
		MeshFilter meshFilter = GetComponent<MeshFilter>();
	
		if(meshFilter!=null)
		{
			meshFilter.sharedMesh = textMesh;
			if(GetComponent<Renderer>().sharedMaterial==null)
			{
				GetComponent<Renderer>().sharedMaterial = textProperty.font.material;
			}
			RefreshMesh(true);
		}
	}
	
	public int GetVertexCount()
	{
		if(finalVertices!=null)
		{
			return finalVertices.Length;
		}
		return 0;
	}
	
	/// <summary>
	/// At most one rebuild and one sorting update per frame, covering every flag raised since the
	/// last frame.
	/// </summary>
	void LateUpdate(){
		if(dirtyUpdateSwitch){
			dirtyUpdateSwitch = false;
			RefreshMesh(true);
		}
		if(layerUpdateSwitch){
			layerUpdateSwitch = false;
			UpdateLayer();
		}
	}
	
	#region Colors
	/// <summary>
	/// Recolours vertices 0 up to characters × 4, the first pass's block, and uploads colours
	/// without rebuilding; before the first build it does nothing.
	/// </summary>
	void SetShadowColor(Color color){
		if(finalColors==null || textMesh==null)
		{
			return;
		}
		
		int initialVertex = GetInitialVertexToColorize(eTextComponent.Shadow);
		for(int i=initialVertex; i<GetFinalVertexToColorize(eTextComponent.Shadow); i++){
			finalColors[i] = color;
		}
		
		textMesh.colors = finalColors;
	}
	
	void SetOutlineColor(Color color){
		if(finalColors==null || textMesh==null)
		{
			return;
		}
		
		int initialVertex = GetInitialVertexToColorize(eTextComponent.Outline);
		for(int i=initialVertex; i<GetFinalVertexToColorize(eTextComponent.Outline); i++){
			finalColors[i] = color;
		}
		
		textMesh.colors = finalColors;
	}
	
	/// <summary>
	/// First vertex of a pass range, following RefreshMesh's order shadow, outline, main. Example
	/// with shadow, outline and 3 characters: main starts at 3*4*5 = 60, outline at 12, shadow at
	/// 0.
	/// </summary>
	int GetInitialVertexToColorize(eTextComponent textComponent){
		if(textChars == null){
			textChars = textProperty.text.ToCharArray();
		}
		
		int textCharactersPass = 0;
		switch(textComponent){
		case eTextComponent.Main:
			if(textProperty.enableShadow && textProperty.enableOutline){
				textCharactersPass= 5; 
			}
			else if(textProperty.enableOutline){
				textCharactersPass = 4;
			}
			else if(textProperty.enableShadow){
				textCharactersPass = 1;
			}
			break;
		case eTextComponent.Shadow:
			textCharactersPass = 0;
			break;
		case eTextComponent.Outline:
			if(textProperty.enableShadow){
				textCharactersPass = 1;
			}else{
				textCharactersPass = 0;
			}
			break;
		}
		return (textChars.Length*4*textCharactersPass);
	}
	
	/// <summary>
	/// Exclusive end of the same ranges: in that example main ends at 72, outline at 60 and shadow
	/// at 12.
	/// </summary>
	int GetFinalVertexToColorize(eTextComponent textComponent){
		if(textChars == null){
			textChars = textProperty.text.ToCharArray();
		}
		
		int vertexAmount = 0;
		int textCharactersPass = 0;
		switch(textComponent){
		case eTextComponent.Main:
			if(textProperty.enableShadow && textProperty.enableOutline){
				textCharactersPass= 6; 
			}
			else if(textProperty.enableOutline){
				textCharactersPass = 5;
			}
			else if(textProperty.enableShadow){
				textCharactersPass = 2;
			}
			else{
				textCharactersPass = 1;
			}
			vertexAmount = textChars.Length*4*textCharactersPass;
			break;
		case eTextComponent.Shadow:
			vertexAmount = textChars.Length*4;
			break;
		case eTextComponent.Outline:
			if(textProperty.enableShadow){
				textCharactersPass = 1;
			}else{
				textCharactersPass = 0;
			}
			vertexAmount = textChars.Length*4*(textCharactersPass+4);
			break;
		}

		return vertexAmount;
	}
	#endregion
	#endregion
	
	#region Events
	/// <summary>
	/// Needs textRenderer from CacheTextVars; assigns the new font's material unless a custom fill
	/// material is in use, subscribes to the new font and leaves the rebuild to LateUpdate.
	/// </summary>
	void ChangeFont(){
		if(textProperty.customFillMaterial == null)
		{
			textRenderer.sharedMaterial = textProperty.font.material;
		}
		RegisterEvent();
		dirtyUpdateSwitch = true;
	}
	
	/// <summary>
	/// Asks a dynamic font to place the given characters in its texture so GetCharacterInfo finds
	/// them; static fonts are left as they are.
	/// </summary>
	void RequestCharactersInTexture(string requestCharacters, int fontSize)
	{
		if(textProperty.fontType == eFontType.Dynamic)
		{
			textProperty.font.RequestCharactersInTexture(requestCharacters,fontSize);
		}
	}
	
	/// <summary>
	/// Called by the font after its texture is rebuilt, when glyph UVs may have moved; ForceUpdate
	/// rebuilds with fresh glyph data.
	/// </summary>
	void FontTexureRebuild(){	
		ForceUpdate();
	}
	
	/// <summary>
	/// On resume the mesh is rebuilt, for dynamic fonts only.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if(!paused)
		{
			ForceUpdate();	
		}
	}
	#endregion
	
	#region Layer
	private Renderer CachedRenderer
	{
		get { 
			if (_cachedRenderer == null)
				_cachedRenderer = GetComponent<Renderer>();
			return _cachedRenderer; 
		}
	}
	
	/// <summary>
	/// Takes the renderer's current sorting order as OrderLayer, which also raises
	/// layerUpdateSwitch, then applies it.
	/// </summary>
	void InitialLayer()
	{
		OrderLayer = CachedRenderer.sortingOrder;
		UpdateLayer();
	}
	
	/// <summary>
	/// sortingOrder is written only when it differs.
	/// </summary>
	void UpdateLayer()
	{
		if (CachedRenderer.sortingOrder != OrderLayer)
		{
			CachedRenderer.sortingOrder = OrderLayer;
		}
	}
	#endregion
	
	#region Text Color or Size, gradient coloring
	/// <summary>
	/// Gets the font sizes and restore to dictory
	/// </summary>
	/// <returns>
	/// The font sizes.
	/// </returns>
	/// <param name='tChars'>
	/// T chars.
	/// </param>
	string GetFontSizes(string tChars)
	{
		// Strips size tags [NNN] (closing bracket four positions after the opening one) and
		// records int.Parse of the three characters in textSizes under the running character
		// index. Returns the text without tags; input equal to the current text, null or empty is
		// returned unchanged and textSizes is kept.
		if(textProperty.text!=tChars && tChars != null && tChars!=string.Empty)
		{
			textSizes.Clear();
			
			string textContext = string.Empty;
			
			char[] textCharacters = tChars.ToCharArray();
			int charactersCount = textCharacters.Length;
			
			int counterIndex = 0;
			
			bool getSizeSwitch = true;
			int currentIndex = 0;
			
			for(int i=0;i<textCharacters.Length;i++)
			{
				if(getSizeSwitch)
				{
					// counterIndex is where the closing bracket must be; after a tag, characters
					// are skipped until i reaches it.
					counterIndex = i+4;
					{
						//range:0~999
						if(counterIndex<charactersCount && textCharacters[i]=='[' && textCharacters[counterIndex]==']')
						{
							//下一個判斷
							if(counterIndex+2<charactersCount && textCharacters[counterIndex+1]=='\\'
								&& textCharacters[counterIndex+2]=='n')
							{
								textSizes.Add(currentIndex, int.Parse(tChars.Substring(i+1,3)));
							}
							//文字最後
							else if(i-2>=0 && textCharacters[i-1]=='n'
								&& textCharacters[i-2]=='\\')
							{
								// A tag right after a backslash-n pair decrements the running
								// index before recording, which also lowers the indices counted
								// after it.
								currentIndex--;
								textSizes.Add(currentIndex, int.Parse(tChars.Substring(i+1,3)));
							}
							//文字中間
							else
							{
								textSizes.Add(currentIndex, int.Parse(tChars.Substring(i+1,3)));
							}

							getSizeSwitch = false;
						}else
						{
							textContext += textCharacters[i];
							//斷最後一個字
							if(i+1<charactersCount)
							{
								// The backslash of a backslash-n pair is not counted, so the pair
								// advances the index once, like the single break character
								// AnalizeText makes of it.
								if(!(textCharacters[i]=='\\' && textCharacters[i+1]=='n'))
								{
									currentIndex++;
								}
							}else
							{
								currentIndex++;
							}
						}
					}
				}else
				{
					// The closing bracket is dropped too; counting resumes with the next
					// character.
					if(i==counterIndex)
					{
						getSizeSwitch = true;
					}
				}
			}
			
			foreach(KeyValuePair<int, int> item in textSizes )
			{
				UnityEngine.Debug.LogError("Key:" + item.Key + " Value:" + item.Value);
			}
			return textContext;
		}
		
		return tChars;
	}
	/// <summary>
	/// Gets the colors and restore to dictory
	/// ex: [BBB333FF]X[3500FFFF]XXX[000000FF]  X X X[00FFFFFF]
	/// [B]XXX\n[3]    X[5]   X XXX[B]       \n    X[B]X[0]X  X[1]X[B]
	/// </summary>
	/// <returns>
	/// The colors.
	/// </returns>
	/// <param name='tChars'>
	/// T chars.
	/// </param>
	string GetColors(string tChars)
	{
		// Same scan as GetFontSizes for colour tags [RRGGBBAA] (closing bracket nine positions
		// after the opening one), parsed by ParseColor32 into textColors. Example: [FF0000FF]Hi
		// gives {0: red} and returns Hi. Input equal to the current text, null or empty is
		// returned unchanged and textColors is kept.
		if(textProperty.text!=tChars && tChars != null && tChars!=string.Empty)
		{
			textColors.Clear();
			
			string textContext = string.Empty;
			
			char[] textCharacters = tChars.ToCharArray();
			int charactersCount = textCharacters.Length;
			
			int counterIndex = 0;
			
			bool getColorSwitch = true;
			int currentIndex = 0;
			for(int i=0;i<textCharacters.Length;i++)
			{
				if(getColorSwitch)
				{
					counterIndex = i+9;
					{
						//range:0~9, A~F
						if(counterIndex<charactersCount && textCharacters[i]=='[' && textCharacters[counterIndex]==']')
						{
							//下一個判斷
							if(counterIndex+2<charactersCount && textCharacters[counterIndex+1]=='\\'
								&& textCharacters[counterIndex+2]=='n')
							{					
								textColors.Add(currentIndex,ParseColor32(tChars.Substring(i+1,8),0));
							}
							else if(i-2>=0 && textCharacters[i-1]=='n' && textCharacters[i-2]=='\\')
							{
								textColors.Add(currentIndex,ParseColor32(tChars.Substring(i+1,8),0));
							}
							else
							{
								textColors.Add(currentIndex,ParseColor32(tChars.Substring(i+1,8),0));
							}
							getColorSwitch = false;
						}else
						{
							// Characters outside tags are copied and counted, the backslash of a
							// backslash-n pair excepted.
							textContext += textCharacters[i];
							//斷最後一個字
							if(i+1<charactersCount)
							{
								if(!(textCharacters[i]=='\\' && textCharacters[i+1]=='n'))
								{
									currentIndex++;
								}
							}else
							{
								currentIndex++;
							}
						}
					}
				}else
				{
					if(i==counterIndex)
					{
						getColorSwitch = true;
					}
				}
			}
			return textContext;
		}
		return tChars;
	}
	#endregion
	
	#region Change Text Sort
	/// <summary>
	/// Gets the text and restore to dictory
	/// \n to specification unit
	/// </summary>
	/// <returns>
	/// The text.
	/// </returns>
	/// <param name='tChars'>
	/// T chars.
	/// </param>
	string GetText(string tChars)
	{
		//keep the format of color
		tChars = GetColors(tChars);
		// The tag-free text is requested before any width is measured, so a dynamic font has the
		// glyphs for GetCharacterInfo.
		RequestCharactersInTexture(tChars, textProperty.fontSize);
		// Width wrapping: advances are summed with the mesh's scale and charSpacing, a backslash-n
		// resets the sum, and once the sum exceeds maxWidth a newline is appended after the
		// character that crossed it. Example: advances of 20 at scale 1 and maxWidth 50 break
		// after the third character (60 > 50).
		if(textProperty.maxWidth>0 &&  textProperty.text!=tChars && tChars != null && tChars!=string.Empty)
		{
			lineCount =1;
			CharacterInfo textInfo = new CharacterInfo();
			string textContext = string.Empty;
			
			float normalizedSize = textProperty.size/textProperty.fontSize;
			float dollarWidth = 0;
			char[] textCharacters = tChars.ToCharArray();
			int counterIndex = 0;
			
			for(int i=0;i<textCharacters.Length;i++)
			{
				if(CheckWrap(textCharacters, i))
				{
					dollarWidth = 0;
					counterIndex ++;
					lineCount ++;
				}
				
				counterIndex ++;
				textContext += textCharacters[i];
				
				if(textProperty.font.GetCharacterInfo(textCharacters[i], out textInfo, textProperty.fontSize))
				{
					dollarWidth += textInfo.width*normalizedSize*textProperty.charSpacing;	
				}

				if(dollarWidth>textProperty.maxWidth)
				{
					dollarWidth = 0;
					textContext += "\n";
					// The inserted newline adds a character, so colour keys after counterIndex
					// move up by one.
					ColorSort(counterIndex);
					counterIndex ++;
					lineCount ++;
				}
			}
			textContext = FilterSpecialCharacter(textContext);
			return textContext;
		}else if(textProperty.maxChar>0 &&  textProperty.text!=tChars && tChars != null && tChars!=string.Empty)
		{
			lineCount =1;
			char[] textCharacters = tChars.ToCharArray();
			string textContext = string.Empty;
			int charsWidth = 0;
			int counterIndex = 0;
			
			for(int i=0;i<textCharacters.Length;i++)
			{
				if(CheckWrap(textCharacters, i))
				{
					charsWidth = 0;
					counterIndex ++;
					lineCount ++;
				}
				if(i>0 && (i+1<textCharacters.Length && textCharacters[i]=='\\' && textCharacters[i+1]=='n'
					||textCharacters[i-1]=='\\' && textCharacters[i]=='n'))
				{
					//不處理
				}else
				{
					charsWidth ++;
					counterIndex ++;
				}
				textContext += textCharacters[i];
				if(charsWidth == textProperty.maxChar && i< textCharacters.Length)
				{
					charsWidth = 0;
					textContext += "\n";
					ColorSort(counterIndex);
					counterIndex ++;
					lineCount ++;
				}
			}
			textContext = FilterSpecialCharacter(textContext);
			return textContext;
		}else
		{
			// No wrapping, or the text is unchanged: only characters missing from the font are
			// replaced.
			tChars = FilterSpecialCharacter(tChars);
			return tChars;
		}
	}
	
	/// <summary>
	/// True when the character at currentIndex is a backslash followed by n.
	/// </summary>
	bool CheckWrap(char[] textChars, int currentIndex)
	{
		if(currentIndex+1<textChars.Length)
		{
			if(textChars[currentIndex] == '\\' && textChars[currentIndex+1] == 'n')
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Filters the special character.
	/// find sample character used to instead not no display character.
	/// </summary>
	/// <returns>
	/// The special character.
	/// </returns>
	/// <param name='textContext'>
	/// Text context.
	/// </param>
	string FilterSpecialCharacter(string textContext)
	{
		// Replaces each character the font cannot supply at fontSize with a space, keeping
		// newlines whatever the font reports; null or empty input gives an empty string.
		string finaltextContext = string.Empty;
		if(!string.IsNullOrEmpty(textContext))
		{
			char[] textCharacters = textContext.ToCharArray();
			
			CharacterInfo  texInfo= new CharacterInfo();
			foreach(char unit in textCharacters)
			{
				char specialChar = unit;
				if(specialChar!='\n' && !textProperty.font.GetCharacterInfo(unit, out texInfo, textProperty.fontSize))
				{
					specialChar = ' ';
				}
				finaltextContext += specialChar;
			}
		}
		return finaltextContext;
	}
	
	/// <summary>
	/// Colors the sort.
	/// sort line break after color dictionary
	/// </summary>
	/// <param name='charIndex'>
	/// Char index.
	/// </param>
	void ColorSort(int charIndex)
	{
		// Shifts colour keys for one inserted character: keys greater than charIndex move up by
		// one, others stay. Example {0: red, 5: blue} with charIndex 3 becomes {0: red, 6: blue}.
		textColorsByExchange.Clear();
		if(textColors!=null && textColors.Count>0)
		{
			
			foreach(KeyValuePair<int, Color> item in textColors)
			{
				if(charIndex< item.Key)
				{
					textColorsByExchange.Add(item.Key+1,item.Value);
				}else
				{
					textColorsByExchange.Add(item.Key,item.Value);
				}
			}
		}
		
		textColors.Clear();
		
		foreach(KeyValuePair<int, Color> item in textColorsByExchange)
		{
			textColors.Add(item.Key,item.Value);
		}
	}
	#endregion
	
	#region Public API
	/// <summary>
	/// Sets the text.
	/// call to set text context
	/// </summary>
	/// <param name='text'>
	/// Text.
	/// </param>
	public void SetText(string text)
	{
		// A null text is ignored and the mesh stays as it is.
		if(text!=null)
		{
			textProperty.text = GetText(text);
			ForceUpdate();
			// ForceUpdate rebuilds only a dynamic font; LateUpdate rebuilds the others.
			dirtyUpdateSwitch = true;
		}
	}

	/// <summary>
	/// Sets the color.
	/// call to change text color by top and bottom
	/// </summary>
	/// <param name='topColor'>
	/// Top color.
	/// </param>
	/// <param name='bottomColor'>
	/// Bottom color.
	/// </param>
	void SetColor(Color topColor, Color bottomColor){
		// Recolours the main pass in place in groups of four vertices, the first two bottomColor
		// and the last two topColor, then calls ForceUpdate, which for a dynamic font rebuilds
		// from the stored font colours.
		if(finalColors==null || textMesh==null)
		{
			return;
		}
		
		int initialVertex = GetInitialVertexToColorize(eTextComponent.Main);
		int quntity = 0;
		for(int i=initialVertex; i<GetFinalVertexToColorize(eTextComponent.Main); i++){
			if(quntity == 0 || quntity ==1){
				finalColors[i] = bottomColor;
			}else{
				finalColors[i] = topColor;
			}
			
			quntity ++;
			// 4 vertex 
			if(quntity > 3)
			{
				quntity = 0;
			}
		}
		textMesh.colors = finalColors;
		ForceUpdate();
	}
	
	public Color GetColor()
	{
		return textProperty.textColor;
	}
	
	/// <summary>
	/// Sets the color.
	/// only change TextColor, set the same to FrontColorTop and FrontColorBottom
	/// </summary>
	/// <param name='color'>
	/// Color.
	/// </param>
	public void SetColor(Color color){
		// The setters store both colours (and recolour only with the gradient on); the call below
		// recolours the main pass in either case.
		FontColorTop = color;
		FontColorBottom = color;
		SetColor(FontColorTop, FontColorBottom);
	}
	 
	/// <summary>
	/// Forces the update.
	/// </summary>
	public void ForceUpdate()
	{
		// Re-caches components and clears the mesh before rebuilding with a fresh glyph request;
		// the renderer gets the font material when it has none.
		if(textProperty.fontType == eFontType.Dynamic)
		{
			CacheTextVars();
			
			if(textMesh!=null)
			{
				textMesh.Clear();
			}
			MeshFilter meshFilter = GetComponent<MeshFilter>();
		
			if(meshFilter!=null)
			{
				meshFilter.sharedMesh = textMesh;
				if(GetComponent<Renderer>().sharedMaterial==null)
				{
					GetComponent<Renderer>().sharedMaterial = textProperty.font.material;
				}
				RefreshMesh(true);
			}
		}
	}
	
	/// <summary>
	/// Sets the layer.
	/// </summary>
	/// <param name='targetLayer'>
	/// Target layer.
	/// </param>
	public void SetLayer(int targetLayer)
	{
		OrderLayer = targetLayer;
		UpdateLayer();
	}
	
	/// <summary>
	/// Gets the width.
	/// <return>
	/// return by mesh size
	/// inclue word space
	///	</return>
	/// </summary>
	public float GetWidth()
	{
		// Width of the uploaded mesh's bounds in local units, shadow and outline offsets included.
		if(textMeshFilter == null){
			textMeshFilter = GetComponent<MeshFilter>();
		}
		
		if(textMeshFilter!=null)
		{
			return textMeshFilter.sharedMesh.bounds.size.x;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Gets the width by chars.
	/// </summary>
	/// <returns>
	/// The width by chars.
	/// </returns>
	/// <param name='tChars'>
	/// T chars.
	/// </param>
	public float GetWidthByChars(string tChars)
	{
		// Sum of scaled advances with charSpacing on one line: tags and backslash-n count as
		// ordinary characters and characters without a glyph add nothing. Example: size 24,
		// fontSize 48 and two advances of 20 give 20.
		if(tChars!=null)
		{
			char[] textCharacters = tChars.ToCharArray();
			
			CharacterInfo  textInfo= new CharacterInfo();
			
			float normalizedSize = textProperty.size/textProperty.fontSize;
			float dollarWidth = 0;
			
			for(int i=0;i<textCharacters.Length;i++)
			{
				if(textProperty.font.GetCharacterInfo(textCharacters[i], out textInfo, textProperty.fontSize))
				{
					dollarWidth += textInfo.width*normalizedSize*textProperty.charSpacing;	
				}	
			}
			
			return dollarWidth;
			
		}
		
		return 0;
	}
	
	/// <summary>
	/// Gets the chars by width.
	/// feedback chars by entry width
	/// </summary>
	/// <returns>
	/// The chars by width.
	/// </returns>
	/// <param name='tChars'>
	/// T chars.
	/// </param>
	/// <param name='textWidth'>
	/// Text width.
	/// </param>
	public string GetCharsByWidth(string tChars,int textWidth)
	{
		// Returns the prefix up to and including the first character whose running width exceeds
		// textWidth, or the whole string; e.g. advances of 10 and textWidth 25 give three
		// characters. A textWidth of 0 or less, null or empty input returns the input.
		RequestCharactersInTexture(tChars, textProperty.fontSize);
		if(textWidth>0 && tChars!=null && tChars!=string.Empty)
		{
			CharacterInfo textInfo = new CharacterInfo();
			string textContext = string.Empty;
			
			float normalizedSize = textProperty.size/textProperty.fontSize;
			float dollarWidth = 0;
			char[] textCharacters = tChars.ToCharArray();
			
			int counterIndex = 0;
			foreach(char unit in textCharacters)
			{
				counterIndex ++;
				textContext += unit;
				if(textProperty.font.GetCharacterInfo(unit, out textInfo, textProperty.fontSize))
				{
					dollarWidth += textInfo.width*normalizedSize*textProperty.charSpacing;	
				}
				if(dollarWidth>textWidth)
				{					
					return textContext;	
				}
			}
			return textContext;
		}
		return tChars;
	}
	
	/// <summary>
	/// Gets the height.
	/// <return>
	/// return by mesh size
	/// inclue font space
	///	</return>	
	/// </summary>
	public float GetHeight()
	{
		// Same as GetWidth on the y axis.
		if(textMeshFilter == null){
			textMeshFilter = GetComponent<MeshFilter>();
		}
		
		if(textMeshFilter!=null)
		{
			return textMeshFilter.sharedMesh.bounds.size.y;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Gets the size.
	/// to know about Vector3
	/// </summary>
	/// <returns>
	/// The size.
	/// </returns>
	public Vector3 GetSize()
	{
		if(textMeshFilter == null){
			textMeshFilter = GetComponent<MeshFilter>();
		}
		
		if(textMeshFilter!=null)
		{
			return textMeshFilter.mesh.bounds.size;
		}
		
		return Vector3.zero;
	}
	
	/// <summary>
	/// Gets the line count.
	/// </summary>
	/// <returns>
	/// The line count.
	/// </returns>
	public int GetLineCount()
	{
		// Set only by the wrapping branches of GetText.
		return lineCount;	
	}
	
	//Function for parse color32
	[System.Diagnostics.DebuggerHidden]
	[System.Diagnostics.DebuggerStepThrough]
	Color ParseColor32(string text, int offset) {
		// Each channel is two hex digits, the high digit shifted left by four: FF8000FF gives r
		// 255, g 128, b 0, a 255.
		byte r = (byte)(HexToDecimal(text[offset + 0]) << 4 | HexToDecimal(text[offset + 1]));
		byte g = (byte)(HexToDecimal(text[offset + 2]) << 4 | HexToDecimal(text[offset + 3]));
		byte b = (byte)(HexToDecimal(text[offset + 4]) << 4 | HexToDecimal(text[offset + 5]));
		byte a = (byte)(HexToDecimal(text[offset + 6]) << 4 | HexToDecimal(text[offset + 7]));
		// Scales 0-255 to 0-1, so 128 becomes about 0.502.
		float colorToFloat = 0.003921569f; // 1/255;
		return new Color(colorToFloat*r, colorToFloat*g, colorToFloat*b , colorToFloat*a);
	}
	
	[System.Diagnostics.DebuggerHidden]
	[System.Diagnostics.DebuggerStepThrough]
	int HexToDecimal(char ch) {
		switch (ch) {
		case '0': return 0x0;
		case '1': return 0x1;
		case '2': return 0x2;
		case '3': return 0x3;
		case '4': return 0x4;
		case '5': return 0x5;
		case '6': return 0x6;
		case '7': return 0x7;
		case '8': return 0x8;
		case '9': return 0x9;
		case 'a': case 'A': return 0xA;
		case 'b': case 'B': return 0xB;
		case 'c': case 'C': return 0xC;
		case 'd': case 'D': return 0xD;
		case 'e': case 'E': return 0xE;
		case 'f': case 'F': return 0xF;
		}
		// A character that is not a hex digit counts as F.
		return 0xF;
	}
	#endregion
}
