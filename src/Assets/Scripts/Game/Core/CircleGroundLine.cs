/*
 * Configures a pooled circle object: it sizes its 2D collider from its sprite, shows an optional
 * randomly rotated decoration sprite with a FairyGUI text label and an extra background, spins
 * that decoration on request, and releases itself to the pool. Awake caches the "XQ_View",
 * "XQ_Text" and "OtherBg" children that every setter relies on. Rotation only advances when an
 * outside caller invokes RunRotate each frame after StartAutoRunRoate.
 */
using UnityEngine;
using engine.pools;
using FairyGUI;
using DG.Tweening;

namespace Assets.Scripts.Game.Core
{
	public class CircleGroundLine : MonoBehaviour
	{
		[HideInInspector]
		public Transform _transform;
		[HideInInspector]
		public GameObject _gameObject;
		[SerializeField]
		private float _radius;
		public CircleCollider2D _collider;
		[HideInInspector]
		public SpriteRenderer _circleSpriteRenderer;
		public int _idx;
		SpriteRenderer _otherBgSpriteRenderer;
		Transform _otherBgTransform;
		public float _speed;
		public Food _food;

		bool _runAutoRoate;
		float _runRoateSpeed = 10;
		
		Transform _xqViewTransform;
		Transform _xqTextTransform;

		GTextField _xqText;
		SpriteRenderer _xqViewSpriteRenderer;

		public bool _isFree;
		
		void Awake()
		{
			_transform = transform;
			_gameObject = gameObject;
			_collider = _transform.GetComponent<CircleCollider2D>();
			_circleSpriteRenderer = _transform.GetComponent<SpriteRenderer>();

			
			_xqViewTransform = _transform.Find("XQ_View");
			_xqViewSpriteRenderer = _xqViewTransform.GetComponent<SpriteRenderer>();
			_xqTextTransform = _transform.Find("XQ_Text");

			_otherBgSpriteRenderer = _transform.Find ("OtherBg").GetComponent<SpriteRenderer>();
			_otherBgTransform = _otherBgSpriteRenderer.transform;
		}

		public void SetColliderEnable(bool f)
		{
			_collider.enabled = f;
		}

		public void SetColor(Color c)
		{
			_circleSpriteRenderer.color = c;
		}

		public void SetCircleSprite(Sprite sprite)
		{
			_circleSpriteRenderer.sprite = sprite;
			// The radius is half the rendered sprite's width; a sprite 3 units wide gives 1.5 for
			// both Radius and the collider.
			_radius = _circleSpriteRenderer.bounds.size.x / 2;
			_collider.radius = _radius;
			// A new sprite hides the label and extra background left from an earlier SetViewSprite
			// call.
			_xqTextTransform.gameObject.SetActive (false);
			_otherBgTransform.gameObject.SetActive (false);
		}

		public void SetCirclePos(Vector2 pos)
		{
			_transform.position = pos;
		}

		public void SetViewSprite(Sprite sprite, Vector3 scale, string text = "", float textOffsetY = 0, Sprite otherBgSprite = null)
		{
			_xqViewTransform.gameObject.SetActive(true);
			_xqViewSpriteRenderer.sprite = sprite;
			_xqViewTransform.rotation = Quaternion.Euler(0,0, Random.Range(0,360));

			// The text field is looked up once and cached, with its mesh put on sorting layer
			// "Qiu" at order 100.
			if(_xqText == null)
			{
				_xqText = _xqTextTransform.GetComponent<UIPanel>().ui.GetChild("text").asTextField;
				_xqText.displayObject.graphics.meshRenderer.sortingOrder = 100;
				_xqText.displayObject.graphics.meshRenderer.sortingLayerName = "Qiu";
			}

			if(!string.IsNullOrEmpty(text))
			{
				// Resetting to zero first keeps offsets from accumulating across calls, so an
				// offset of 0.5 always lands at y = 0.5.
				_xqTextTransform.localPosition = Vector3.zero;
				_xqText.text = text;
				_xqTextTransform.gameObject.SetActive(true);
				Vector2 temp1 = _xqTextTransform.localPosition;
				temp1.y += textOffsetY;
				_xqTextTransform.localPosition = temp1;
			}
			else 
			{
				_xqTextTransform.gameObject.SetActive(false);
			}
			_xqViewTransform.localScale = scale;

			// A null sprite leaves the extra background as it was.
			if(otherBgSprite != null)
			{
				_otherBgSpriteRenderer.sprite = otherBgSprite;
				_otherBgTransform.gameObject.SetActive (true);
			}
		}

		#region 自动旋转

		public void StartAutoRunRoate()
		{
			_runAutoRoate = true;
			// The integer overload yields 10 to 19 degrees per second, and the sign is then chosen
			// at random.
			_runRoateSpeed = Random.Range(10,20);
			_runRoateSpeed = Random.Range(-1f, 1f) > 0 ? Mathf.Abs(_runRoateSpeed) : -Mathf.Abs(_runRoateSpeed);
		}

		public void RunRotate()
		{
			if(_runAutoRoate)
			{
				
				_xqViewTransform.Rotate(0,0, _runRoateSpeed * Time.deltaTime);
			}
		}

		#endregion

		public float Radius
		{
			get {return _radius;}
		}

		public Vector3 GetCenterPoint()
		{
			return _transform.position;
		}

		public void Free()
		{
			// The flag means repeated calls release the object to the pool only once.
			if(!_isFree)
			{
				_isFree = true;
				Pools.Free(_gameObject, false);
			}
		}
	}
}
