using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Pans, pinch-zooms and clamps the map. Nothing runs until InitGame(true), and SetTouchCamera must
/// come first so the camera edge positions exist.
/// </summary>
public class MapManager : MonoBehaviour {
	#region enum pour l'etat de la carte
	private enum MapState {
		Normal,    //aucun mouvement en cours
		Moving,  //mouvement en progression 
		StopMoving,
		MovingFromBorder, //mouvement en progression quand on atteint les limites de la map
		Scaling	 //changement d'echelle en cours
	}
	#endregion
	#region Constantes pour l'échelle de la carte
	/// <summary>
	/// Every position write pins z to this value. It is also the depth passed to
	/// ScreenToWorldPoint.
	/// </summary>
	private const int MAP_CONST_Z = -110;
	private const float MaxZoomScale 	= 2.5f;
	private const float StartZoomScale = 1f;
	private const float MidZoomScale 	= 1f;
	private const float MinZoomScale 	= 0.5f;
	#endregion
	#region la camera qui gere les deplacements tactils , pour positionner le trou noir au centre de l'ecran au debut du jeu 
	private Camera TouchCamera;
	#endregion
	#region permet de savoir si la creation des niveaux 3D est terminé et si on peut deplacer la carte
	private bool _InitGame=false;
	#endregion
	#region Bordures de déplacement de la carte, position dans le monde, 
	//les collisions sont à vérifier avec les bordures du monde 2d pour eviter de passer sous un UI element (collider UI != des collider World)
	private Vector2 TopBorderPos;
	private Vector2 BottomBorderPos;
	private Vector2 LeftBorderPos;
	private Vector2 RightBorderPos;
	//position des bordures dans repère caméra
	private Vector3 CamTopBorderPos;
	private Vector3 CamBottomBorderPos;
	private Vector3 CamLeftBorderPos;
	private Vector3 CamRightBorderPos;
	
	//determine si on peut rebondir quand une bordure est atteinte
	private bool BounceTop=false;
	private bool BounceBottom=false;
	private bool BounceLeft=false;
	private bool BounceRight=false;
	#endregion
	#region Bordures pour l'interface TOP
	private bool canMoveTop=true;
	private bool canMoveBottom=true;
	private bool canMoveLeft=true;
	private bool canMoveRight=true;
	#endregion

	private float _adjustBorderSpeed = 2.5f; // vitesse pour se caller aux bordures
	private float _autoZoomTime = 0.2f; //temps pour le zoom tom
	private float _currentZoom;
	private bool _isZooming = false;
	
	
	//	laisse defiler les touch pendant une demi-seconde, la carte ralentit au debut de l'interpolation
	 
	private	float _time;
	private	float _smoothTime = 0.5f;
	
	private Vector3 _deltaTranslationCache = Vector3.zero;

	private float _deltaScaleCache = 0;

	//taille de la carte
	private float _mapSizeX;
	private float _mapSizeY;
	
	private Vector3 _TouchPos_1;
	private Vector3 _TouchPos_2;
	private Vector2 _midPointInOriginalSize;
	private Vector2 _MapSize;
	private Vector2 _midPoint;
	private float  _touchDistence;
	private float _pinchZoomFactor = 0.003f;
	private Sequence _seqZoom;
	
	private Transform _transform;
	private MapState _mapState;
	
	#region MonoBehaviour
	
	void Awake () {
		_transform = transform;
	}
	
	void Update () {
		
		// Order matters: the pinch anchor is captured first, then edge snapping, then inertia, and
		// a two-finger touch stops a running zoom tween last.
		if(_InitGame) {
			CaptureTouchOriginalPosition();
			AdjustMapPosition();
			HandlePositionInertia();
			CheckForTouch();
		}
	
	}

	/// <summary>
	/// Runs after every Update has moved the map this frame, so the border clamp sees the final
	/// position.
	/// </summary>
	void LateUpdate() {
		//vérifie si la camera dépasse les bordures du niveau 2D 
		if(_InitGame) CheckIfCameraPassedSomeBorder();
	}
	#endregion

	#region Touch InputManager
	
	public void InitGame(bool option) {
		_InitGame = option;
	}
	
	public void SetTouchCamera(Camera camera) {
		TouchCamera = camera;
		//enregistre la position des coins de la camera
		CameraBordersPosition();
	}
	/*
	 Positionne la carte au niveau au tout début du jeu
	 */
	public void SetMapFirstPosition(GameObject levelToShow) {
		// Resets the scale to 1 and offsets the map by the level's position. A map at (0,0) with
		// the level at (30,-20) goes to (-30,20).
		_transform.localScale = Vector3.one*StartZoomScale;
		_currentZoom = StartZoomScale;
		//position du niveau courant 2D
		Vector2 levelPos = levelToShow.transform.position; //position world du niveau 

		//difference de position entre le trou noir et le level courant	
		float dx = _transform.position.x - levelPos.x;
		float dy = _transform.position.y - levelPos.y;
		
		//le trou noir 3D est centré sur le centre du monde 2D  
		_transform.position = new Vector3(dx, dy, MAP_CONST_Z);
		//vérifie si il n'y a pas de dépassement
		CheckIfCameraPassedSomeBorder();
	}
	
	private void CaptureTouchOriginalPosition() {
		if(Input.touchCount >= 2 && TouchCamera != null) {
			//UnProject the touches to get its position in world space.
			//Since we want Touch Position Info, wee take the 1st touch for granted

			if(Input.GetTouch(1).phase == TouchPhase.Began) {	//Only consider the new touch, so information is preserved...
				_TouchPos_1 = TouchCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
				_TouchPos_2 = TouchCamera.ScreenToWorldPoint(Input.GetTouch(1).position);

				Vector2 _tPos = Vector2.Lerp(_TouchPos_1, _TouchPos_2, 0.5f);
				// Stores the midpoint at scale 1, so it stays valid while the scale changes. For
				// example, a midpoint x of 40 at scale 2 is stored as 20.
				_midPointInOriginalSize = new Vector2(_tPos.x / _transform.localScale.x, _tPos.y / _transform.localScale.y);
			} //else don't update touch info
		} else if(TouchCamera == null) { //protection si le joueur espace l'ecran de maniere tres rapide
			TouchCamera= GameObject.Find("tk2dCameraUIMain").camera;
		}
	}
	#endregion
	
	#region Misc
	public void SetMapSize(float sizeX, float sizeY) {
		_mapSizeX = sizeX;
		_mapSizeY = sizeY;
	}
	
	
	/// <summary>
	/// A NaN delta is ignored and leaves the cache untouched. The raw delta is cached, then the
	/// applied step is clamped to ±0.1. A step that would leave [0.5, 2.5] is dropped, not trimmed:
	/// 2.45 + 0.1 = 2.55 is rejected and the scale stays 2.45.
	/// </summary>
	public void SetMapScale(float deltaScale)
	{
		if(!float.IsNaN(deltaScale))
		{
		//sauvegarder la variation d'echelle
			_deltaScaleCache = deltaScale;
			/* Variation d'echelle 
			 * deltaScale < 0 : dezoom
			 * deltaScale > 0 : zoom
			*/
		//clamp between 10% of the start zoom 		
			deltaScale = Mathf.Clamp(deltaScale, -0.1f, 0.1f);
			
			//modifier l'echelle en le stockant dans la variable temporaire _MapSize pour analyser la nouvelle valeur de l'echelle
			Vector3 _MapSize = _transform.localScale;
				
			//C'est la variation (augmentation de l'echelle * variation de l'echelle) calculée avec les touch deltaDistance
			_MapSize += (Vector3.one * deltaScale);

				
			//restriction de l'echelle
				if(_MapSize.x <= MaxZoomScale && _MapSize.x >= MinZoomScale) { //max zoimm 2_5f
					//si l'echelle 'est pas superieur à 2.5f alors on rentre dans cette boucle
					//on reactualise l'echelle de la carte
					_transform.localScale = _MapSize;
					
					//on recaclule le centre du repère pour le zoom
					Vector2 MapZoomMove = ZoomMove(deltaScale);
					// Shifts the map so the zoom stays near the fingers' midpoint.
					SetMapPosition(MapZoomMove);// move map
					ScaleFromBorder(); //verifier toutes les bordures et ne pas les depasser
				}

		}
	}
	
	/*
	 Le zoom s'effectue depuis un point defini par les coordonnees des doigts
	 centrée sur le level en cours
	*/
	private Vector2 ZoomMove(float deltaScale) {
		// Y is weighted three times X. Example: midpoint (20,10), scale 1, delta 0.1. Distance
		// 22.36 gives factor 0.1*-0.5*22.36*0.003 = -0.00335, and the move is (20,30)*-0.00335 =
		// (-0.067, -0.101).
		float _currentScale = _transform.localScale.x; //take scale of map Object

		//distance des 2 fingers
		float totalTouchDistence = Vector2.Distance(Vector2.zero, _midPointInOriginalSize);
		//calcul de la variation de la position du centre en tenant compte de l'echelle du scale (effet de proximite)
		float deltaZoomDistance = deltaScale * -.5f * (totalTouchDistence * (_pinchZoomFactor * _currentScale));
		//multiplier par le facteur de zoom courant
		Vector2 _ScreenMove = new Vector2(_midPointInOriginalSize.x * _currentScale, _midPointInOriginalSize.y * (_currentScale * 3.0f));
		return (_ScreenMove * deltaZoomDistance); //translation effectuée en fonction du zoom

	}
	
	//Deplace la carte
	public void SetMapPosition(Vector3 deltaTranslation) {
		
		// A zero translation changes nothing, including the state.
		if(deltaTranslation.sqrMagnitude > 0) {
			_mapState = MapState.Moving; //carte en mouvement
			
			// Keeps the unclamped delta. Inertia replays it after the finger lifts.
			_deltaTranslationCache = deltaTranslation;// sauvegarder la translation initiale 
			
			//recuperation de la position 
			float _x = _transform.position.x;
			float _y = _transform.position.y;
			
			// An axis moves only if the side it heads toward is open (negative y needs
			// canMoveTop). Each call moves at most 50 units per axis.
			if((deltaTranslation.y < 0f && canMoveTop) || (deltaTranslation.y > 0 && canMoveBottom)) {
				float deltaY = deltaTranslation.y;
				deltaY = Mathf.Clamp(deltaY, -50f, 50f);
				_y += (deltaY);
			}

			if((deltaTranslation.x < 0f && canMoveRight) || (deltaTranslation.x > 0 && canMoveLeft)) {
				float deltaX = deltaTranslation.x;
				deltaX = Mathf.Clamp(deltaX, -50f, 50f);
				_x += (deltaX);
			}	
			
			//maj position carte  + translation
			_transform.position = new Vector3(_x, _y, MAP_CONST_Z);
			// Set in the same call as Moving, so any non-zero move starts inertia on the next
			// Update.
			_mapState = MapState.StopMoving;
		}
	}
	
	//retourne vrai si on peut avancer ou reculer dans toutes les directions
	private bool CheckBorders() {
		// False as soon as any one side is blocked.
		if(!canMoveTop || !canMoveBottom || !canMoveLeft || !canMoveRight) {
			return false;
		} else return true;
	}
	
	/// <summary>
	/// False only when left and right are both blocked.
	/// </summary>
	private bool CheckBothXBorders() {
		if(!canMoveLeft  && !canMoveRight) {
			return false;
		} else return true;
	}
	
	private bool CheckBothYBorders() {
		if(!canMoveLeft && !canMoveRight) {
			return false;
		} return true;
	}
	
	
	//pour ne pas depasser les bordures, l'interpolation peut mettre la carte sous les bordures du niveau
	private void AdjustMapPosition() {

		// Edge snapping waits until no finger is down and no zoom tween runs.
		if(Input.touchCount == 0 && ! _isZooming) {
			//se recaler sur l'interface, (se mettre contre un bord)
			ApplyPositionAdjust();
		}
	}
	
    // set MapScale min, max, mid 
	private void SetCurrentScale() {
		//recuperer l'echelle de la carte
		float _scale = _transform.localScale.x;
		if(_scale >= StartZoomScale) { //1f
			_currentZoom = 1f;
		}
		
		if(_scale > StartZoomScale && _scale < MidZoomScale) {
			if(_scale > 1f) {
				_currentZoom = MidZoomScale;
			} else {
				_currentZoom = StartZoomScale;
			}
		}
 
		if(_scale > MinZoomScale && _scale < StartZoomScale) { //0.5 -> 1
			if(_scale > 0.75f) {
				_currentZoom = StartZoomScale; //1
			} else {
				_currentZoom = MinZoomScale; //0.5
			}
		}
		
		if(_deltaScaleCache > 0.15f) _currentZoom = MaxZoomScale; //2.5
		else if(_deltaScaleCache == -0.15f) _currentZoom = MinZoomScale; //0.5
		
	//zoomer si necessaire
		if(_scale != _currentZoom && !_isZooming) {
			_isZooming = true;
			ZoomSequence().Play(); //zoom tom
		}
		
	//verifier que on reste bien sur la zone d'affichage
		if(! CheckBorders()) {
			if(_isZooming)ScaleFromBorder();
		}
	}

	//si les doigts sont en contact avec la carte lors d'un zoom, l'animation stop
	private void CheckForTouch() {
		// Pause comes before Kill so the OnPause handler clears _isZooming and resets the state.
		if(Input.touchCount == 2 && null != _seqZoom && _seqZoom.hasStarted) {
				_seqZoom.Pause();
				_seqZoom.Kill();
			} 
	}
	
	/*
	 *  recalage sur toutes les bordures si on a touché la limite de l'affichage, 
	 *  Les bordures sont des elements graphique en 2d (2d toolkit), 
	 *  il faut les faire correspondre avec le 3D 
	 */
	private void ApplyPositionAdjust() {
		//recuperer la position de la carte
		float _y = _transform.position.y;
		float _x = _transform.position.x;
		//recuperer l'echelle
		float _scale;
		_scale = _transform.localScale.x;
		//----------------//
		if(BounceTop) {
			// Each frame a bounce flag is set, the map steps 2.5 + 1.5*scale (4 units at scale 1)
			// and that axis's inertia is dropped. This repeats until NonBounceMove clears the
			// flag.
			_y += _adjustBorderSpeed + _scale*1.5f;
			_deltaTranslationCache.y = 0; //arreter le mouvement
		}
		if(BounceBottom) {
			_y -= _adjustBorderSpeed + _scale*1.5f;
			_deltaTranslationCache.y = 0;
		}
		if(BounceLeft) {
			_x -= _adjustBorderSpeed + _scale*1.5f;
			_deltaTranslationCache.x = 0;
		}
		if(BounceRight) {
			_x += _adjustBorderSpeed + _scale*1.5f;
			_deltaTranslationCache.x = 0;
		}
		
		//mettre a jour la position de la map
		if(BounceTop || BounceBottom || BounceLeft || BounceRight)
			_transform.position = new Vector3(_x, _y, MAP_CONST_Z);
	}
	
	//laisse defiler les touch pendant une demi-seconde,la carte ralentit au debut de l'interpolation
	private void HandlePositionInertia() {
		switch(_mapState) {
		case MapState.StopMoving :
			// For up to 0.5 s the cached delta keeps moving the map by delta*0.5 per frame. The
			// cache then decays by Lerp with t = _time/3: no decay at 0 s, 10% left off at 0.3 s.
			if(_time <= _smoothTime) {
			/* tant qu'on n'a pas fait bouger la carte pendant une demi-seconde*/
				//recuperer la position de la camera
				float _x = _transform.position.x;
				float _y = _transform.position.y;
				
				if((_deltaTranslationCache.y < 0f && canMoveTop) || (_deltaTranslationCache.y > 0 && canMoveBottom)) {
					float deltaY = _deltaTranslationCache.y * _smoothTime;
					deltaY = Mathf.Clamp(deltaY, -50f, 50f); //50px max
					_y += (deltaY);
				}

				if((_deltaTranslationCache.x < 0f && canMoveRight) || (_deltaTranslationCache.x > 0 && canMoveLeft)) {
					float deltaX = _deltaTranslationCache.x * _smoothTime;
					deltaX = Mathf.Clamp(deltaX, -50f, 50f); //50px max
					_x += (deltaX);
				}
				//mettre a jour la position de la carte
				_transform.position = new Vector3(_x, _y, MAP_CONST_Z);

				//reset la translation pour indiquer au if que la carte n'est plus en mvt
				_deltaTranslationCache = Vector3.Lerp(_deltaTranslationCache, Vector3.zero, _time/3.0f);

				// smoothDeltaTime evens out frame spikes, so the glide length stays near 0.5 s.
				_time += Time.smoothDeltaTime;
			} else {
				_mapState = MapState.Normal; //on a fini l'animation
				_time = 0;
			}
			break;
		default : //pas de mouvement
			{
				_time = 0; //chronometre remis à zéro
			}
			break;
		}
	}
	
		/*
		 Apres le mouvement : se recaler sur les bordures si besoin
		 */
	private void ScaleFromBorder() {
		//récupérer la position de la carte
		float _y = _transform.position.y;
		float _x = _transform.position.x;

		//trouver les extremites
		float _AxisX = _mapSizeX * 0.5f * Mathf.Abs(_deltaScaleCache*0.3f);
		float _AxisY = _mapSizeY * 0.5f * Mathf.Abs(_deltaScaleCache*0.4f);

		if(!canMoveTop)
		{
			_y += _AxisY;
		}
		if(!canMoveBottom)
		{
			_y -= _AxisY;
		}
		if(!canMoveLeft)
		{
			_x -= _AxisX;
		}
		if(!canMoveRight)
		{
			_x += _AxisX;
		}
		
		//mise a jour de la position
		_transform.position = new Vector3(_x , _y, MAP_CONST_Z);
	}
	
	#endregion
	
	#region Tween-Related
	
	private Sequence ZoomSequence()
	{
		SequenceParms seqParams = new SequenceParms();
		// Both end paths clear _isZooming, so an interrupted zoom cannot block edge snapping.
		seqParams.OnComplete(SetIsZooming);
		seqParams.OnPause(SetIsZooming);
		_seqZoom = new Sequence(seqParams);

		// Tweens to a uniform scale of _currentZoom over 0.2 s.
		_seqZoom.Append(HOTween.To( gameObject.transform , _autoZoomTime, new TweenParms().Prop("localScale", Vector3.one*_currentZoom).Ease(EaseType.EaseInStrong)));
		
		return _seqZoom; //effectuer le zoom tween
	}
	
	private void ChangeScale() {
		//changer l'echelle
		_isZooming = false;
		_currentZoom = 1;
	}
	
	
	private void SetIsZooming() 
	{
		//set ZOOM en mode "pas de mouvement", apres le zoom tween
		_isZooming = false; // on boucle pas en mode zoom tween
		_mapState = MapState.Normal;
	}
	#endregion

	#region Borders


	/// <summary>
	/// Names must match exactly. Unknown names are ignored.
	/// </summary>
	public void UnRestrictMove(string border) {
		if(border == "TopBorder") canMoveTop = true;
		if(border == "BottomBorder") canMoveBottom = true;
		if(border == "LeftBorder")canMoveLeft = true;
		if(border == "RightBorder")canMoveRight = true; 
	}
	
	public void RestrictMove(string border) {
	}
	public void BounceMove(string border) {
	}
	public void NonBounceMove(string border) {
		if(border == "TopPreBorder") BounceTop = false;
		if(border == "BottomPreBorder") BounceBottom = false;
		if(border == "LeftPreBorder") BounceLeft = false;
		if(border == "RightPreBorder") BounceRight = false;
	}
	#endregion

	#region Camera Manager
	/// <summary>
	/// Computed once, in SetTouchCamera. The border check compares these fixed points with the
	/// positions last given to SetBordersPosition.
	/// </summary>
	private void CameraBordersPosition() {
		//camera centré sur le trou noir qui lui-meme est centré sur le centre du monde 2D

 
		//enregistrer la position world du milieu du bord haut de la camera
		CamTopBorderPos = TouchCamera.ScreenToWorldPoint(new Vector3(Screen.width/2,Screen.height,MAP_CONST_Z));
		//enregistrer la position world du milieu du bord bas de la camera
		CamBottomBorderPos = TouchCamera.ScreenToWorldPoint(new Vector3(Screen.width/2,1,MAP_CONST_Z));
		//enregistrer la position world du milieu du bord droit de la camera
		CamRightBorderPos = TouchCamera.ScreenToWorldPoint(new Vector3(Screen.width,Screen.height/2,MAP_CONST_Z));
		//enregistrer la position world du milieu du bord gauche de la camera
		CamLeftBorderPos = TouchCamera.ScreenToWorldPoint(new Vector3(1,Screen.height/2,MAP_CONST_Z));
		
	}
	
	//enregistre la position des bordures dans le monde 2D
	public void SetBordersPosition(string border,Vector2 position) {
		// Names must match exactly. Other names leave every border unchanged.
		if(border == "TopBorder") TopBorderPos = position;
		if(border == "BottomBorder") BottomBorderPos = position;
		if(border == "LeftBorder") LeftBorderPos = position;
		if(border == "RightBorder") RightBorderPos = position;
	}
	
	/// <summary>
	/// For each edge the camera overshoots, the map shifts by the gap and that axis's inertia is
	/// dropped. For example, a camera left edge at -100 against a border at -90 moves the map by
	/// -10 in x.
	/// </summary>
	private void CheckIfCameraPassedSomeBorder() {
		//recup position de la map
		float _y = _transform.position.y;
		float _x = _transform.position.x;
		//init la change position a false
		bool changePosition = false; //permet de supprimer le recours à une fonction 

	
		/* 
		 * si la position du coin de la camera du monde 2D depasse la position des bordures 
		 * 
		 */

		//left border
		if(CamLeftBorderPos.x < LeftBorderPos.x) {
			_x -=Mathf.Abs(CamLeftBorderPos.x - LeftBorderPos.x);
			_deltaTranslationCache.x = 0;
			changePosition = true;
		}
		
		//right border
		if(CamRightBorderPos.x > RightBorderPos.x) {
			_x +=Mathf.Abs(CamRightBorderPos.x - RightBorderPos.x);
			_deltaTranslationCache.x = 0;
			changePosition = true;
		}

		//top border
		if(CamTopBorderPos.y > TopBorderPos.y) {
			_y +=Mathf.Abs(CamTopBorderPos.y - TopBorderPos.y);
			_deltaTranslationCache.y = 0;
			changePosition = true;
		}
		
		//bottom border 
		if(CamBottomBorderPos.y < BottomBorderPos.y) {
			_y -=Mathf.Abs(CamBottomBorderPos.y - BottomBorderPos.y);
			_deltaTranslationCache.y = 0;
			changePosition = true;
		}
		
		if(changePosition) _transform.position = new Vector3(_x, _y, MAP_CONST_Z);
		
	}
	#endregion
}
