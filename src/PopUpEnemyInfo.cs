/*
 * Shows a full-screen modal info card for one unit type: a title, a picture loaded from Resources
 * under EnemyInfo, and a description, followed by a RESUME button. A caller sets the type through
 * setUnitType, either from a unit instance or from a Type, and enabling the component runs the
 * pause handling in PopupBase.OnEnable. Each OnGUI pass opens a modal window whose body is laid
 * out by PopupBase.DrawPopup, which calls PopupContent here. Resuming, by the button or by the
 * Submit input, raises an unpause event and disables the component, so PopupBase.OnDisable
 * restores time and player control.
 */
using System;
using Events;
using Units;
using UnityEngine;

public class PopUpEnemyInfo : PopupBase
{
	/// <summary>
	/// PopupContent compares this by exact equality, so a subclass of a listed unit type matches no
	/// branch, and only the header and RESUME button are drawn.
	/// </summary>
	private Type unitType;
	private Texture2D resumeIcon;

	// Use this for initialization
	void Start ()
	{
		resumeIcon = ImageLoader.LoadImage ("icon-next");
	}

	public void setUnitType(BaseUnit unit) {
		// Stores the instance's runtime type, not the declared BaseUnit type, so the branch that
		// matches is the unit's concrete class.
		unitType = unit.GetType ();
	}
	public void setUnitType(Type unit) {
		unitType = unit;
	}
	
	private void OnGUI()
	{
		// The window covers the whole screen, so while it is open it blocks GUI input outside the
		// popup; DrawPopup lays out the content.
		GUI.ModalWindow (0, new Rect (0, 0, Screen.width, Screen.height), DrawPopup, string.Empty);
	}
	
	protected override void PopupContent ()
	{
		
		// The skin's label style is copied first, so the scaling below changes only this copy and
		// leaves greySkin's own style alone.
		GUIStyle headerStyle = new GUIStyle(greySkin.label);
		ScaleManager.ScaleFontMedium(headerStyle);
		GUILayout.Label ("INFO", headerStyle);
		
		GUIStyle headerFont = new GUIStyle (GUI.skin.label);
		ScaleManager.ScaleFontSmall (headerFont);
		headerFont.alignment = TextAnchor.UpperCenter;
		GUIStyle textFont = new GUIStyle (GUI.skin.label);
		ScaleManager.ScaleFontXSmall (textFont);
		textFont.alignment = TextAnchor.UpperCenter;
		
		//Show different stuff based if unittype equals some class
		if (unitType == typeof(Amyloid)) {
			GUILayout.Label ("Amyloid", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/amyloid-single"));
			
			GUILayout.Label("This protein is forming groups called plaques which are causing harm to our precious brain cells. You must break up the rogue amyloid and remove it from the brain before it can cause any more damage.", textFont);
		}
		
		// These checks are separate ifs rather than else-ifs, but a Type equals at most one
		// typeof, so at most one card is drawn; a null unitType draws none.
		if (unitType == typeof(AmyloidCluster)) {
			GUILayout.Label ("Amyloid plaque", headerFont);
			GUILayout.Box (Resources.Load<Texture2D> ("EnemyInfo/amyloid-cluster-2"));
			
			GUILayout.Label("This protein is forming groups called plaques which are causing harm to our precious brain cells. You must break up the rogue amyloid and remove it from the brain before it can cause any more damage.", textFont);
		}
		
		if (unitType == typeof(AmyloidBoss)) {
			GUILayout.Label ("Amyloid plaques", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/amyloid-boss"));
			
			GUILayout.Label("The rogue amyloid has formed a plaque that is much bigger and stronger than those you have fought so far. You'll need a lot of power to defeat this threat.", textFont);
		}
		
		if (unitType == typeof(CellHealthy)) {
			GUILayout.Label ("Healthy cells", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/cell-healthy"));
			
			GUILayout.Label("These brain cells are in danger and must be protected at all costs. Without them, our precious memories are at risk. If you have lost a life in the game then collecting a healthy cell with give you an extra life.", textFont);
		}
		
		if (unitType == typeof(CellUnhealthy)) {
			GUILayout.Label ("Unhealthy cells", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/cell-unhealthy"));
			
			GUILayout.Label("Tangled tau is damaging nerve cells from the inside. Target these unhealthy cells to heal them, but be careful not to confuse them with healthy cells.", textFont);
			
		}
		
		if (unitType == typeof(CellUnhealthyBoss)) {
			GUILayout.Label ("Protect this cell", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/cell-unhealthy-boss"));
			
			GUILayout.Label("This type of cell is vital for forming new memories and controlling how we think and behave. To complete this level you must heal the cell by hovering over it, while fending off attacks from amyloid.", textFont);
			
		}
		
		if (unitType == typeof(LewyBody)) {
			GUILayout.Label ("Alpha-synuclein", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/lewy-body"));
			
			GUILayout.Label("Warning! Our brain cells are being attacked by another rogue protein. Alpha-synuclein is a cuplrit protein in dementia with Lewy bodies. Its damage triggers thinking and sleep problems as well as visual hallucinations that blur the line between dreams and reality.", textFont);
			
		}
		
		if (unitType == typeof(LewyBodyBoss)) {
			GUILayout.Label ("Lewy body", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/lewy-body-boss"));
			
			GUILayout.Label("Alpha-synuclein has assembled into a dangerous superstructure called a Lewy body. This Lewy body will chase you around the screen and once it has been hit 10 times it will then become resistant to your targeting for a short period of time. Good luck!", textFont);
			
		}
		
		if (unitType == typeof(SuperdrugPickup)) {
			GUILayout.Label ("Super drug", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/superdrug-pickup"));
			
			// The instruction text is chosen at draw time: PC builds ask for the left Ctrl key,
			// and other platforms ask for a shake.
			GUILayout.Label("We need research to deliver treatments with the power to defeat dementia. Collect the super drug and " + (Platform.IsPC () ? "press the left Ctrl key" : "shake your device") + " to see how such a treatment could work.", textFont);
			
		}
		
		if (unitType == typeof(ProtectivedrugPickup)) {
			GUILayout.Label ("Shield", headerFont);
			GUILayout.Box (Resources.Load<Texture2D>("EnemyInfo/protectivedrug-pickup"));
			
			GUILayout.Label("By successfully targeting amyloids and other harmful proteins you may unlock a shield. While there isn’t yet a shield from the effects of dementia in real life, collecting a shield in this game will give you improved defences for a short time. \r\nTry it now", textFont);
			
		}
		
		//Get button style
		GUIStyle cancelTextStyle = new GUIStyle(blueSkin.button);
		ScaleManager.ScaleFontMedium(cancelTextStyle);
		// Clicking RESUME raises PauseEvent(false) and disables this component; the disable runs
		// PopupBase.OnDisable, which re-enables player controllers and sets Time.timeScale back to
		// 1.
		if (GUILayoutFactory.Button ("MainScene.Enemy.Resume", cancelTextStyle, "RESUME", resumeIcon)) {
			EventBus.Raise (new PauseEvent (false));
			enabled = false;
		}
		
		// PopupBase.Update sets submitPressed on the Submit button, and it resumes the same way
		// whatever control has focus; it is cleared so a stale press does not close the popup the
		// next time it is enabled.
		if (submitPressed) {
			EventBus.Raise (new PauseEvent (false));
			enabled = false;
			submitPressed = false;
		}
	}

	protected override string DefaultFocusControlName ()
	{
		// Matches the name passed to the RESUME button, so the first DrawPopup pass puts keyboard
		// focus on it.
		return "MainScene.Enemy.Resume";
	}
}
