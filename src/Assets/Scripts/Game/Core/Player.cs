/*
 * Moves the player around a chain of circular tracks. Each frame while the game runs, it orbits
 * the current circle's center at _speed degrees per second. A jump calls SwitchInsiderOrOuter,
 * which moves the player to the other side of the same ring or onto a touching circle that the
 * trigger events have found. Two colliders take turns by side: inside a ring the player's own
 * BoxCollider2D is on, while outside the Player_Collision body collider is on, and that collider
 * ends the game when it touches a ring. StartPow flies the player along the centers of the
 * following circles with a DOTween path and counts a combo for each ring crossed, and
 * PowMoveFinish lands it on the last of them.
 */
using DG.Tweening;
using engine;
using engine.utils;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// 玩家控制
    /// </summary>
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; other scripts reach the player through this static field.
        /// </summary>
        public static Player inst;

        [HideInInspector]
        public Transform _transform;
        [HideInInspector]
        public GameObject _gameObject;
        public Player_EatAllFood _player_EatAllFood;
        public Player_Fire _player_Fire;
        SpriteRenderer _spriteRenderer;
        /// <summary>
        /// The circle the player orbits now; while it is null, Update does not rotate the player.
        /// </summary>
        [SerializeField]
        public CircleGroundLine _atCirleGround;
        /// <summary>
        /// 下一个切换的圈
        /// </summary>
        [SerializeField]
        CircleGroundLine _nextCirleGround;
        /// <summary>
        /// 上一个切换的圈
        /// </summary>
        [SerializeField]
        CircleGroundLine _prevCircleGround;
        Player_Collision _player_Collision;
        Player_EatFood _player_EatFood;
        public Player_Faces _player_faces;
        /// <summary>
        /// 是否在外部状态
        /// </summary>
        public bool _isOuter = false;

        /// <summary>
        /// Turns true on the second successful circle switch, on StartPow, or through
        /// StartMoveCamera; ClearData turns it back to false.
        /// </summary>
        public bool IsMoveCamera { get { return _isMoveCamera; } }

        public Camera _mainCamera;
        public ParticleSystem _deathParticleSystem;
        /// <summary>
        /// While either teaching flag is set, Update stops the orbit; each flag is set only while
        /// PlayerData reports that teaching is not done.
        /// </summary>
        public bool _isTeaching1;
        public bool _isTeaching2;
        /// <summary>
        /// Death stores the current circle here before ClearData nulls _atCirleGround, so the value
        /// survives the reset.
        /// </summary>
        public CircleGroundLine _deathAtCircleGround = null;

        /// <summary>
        /// _size and _width come from the world bounds of the first child SpriteRenderer; the
        /// children named Body and EatFood must exist, or the GetComponent calls on the result of
        /// Find throw.
        /// </summary>
        private void Awake()
        {
            inst = this;
            _transform = transform;
            _gameObject = gameObject;
            _spriteRenderer = _transform.GetComponentInChildren<SpriteRenderer>();
            _size = _spriteRenderer.bounds.size;
            _width = _size.x;
            _collider = _transform.GetComponent<BoxCollider2D>();
            _player_Collision = _transform.Find("Body").GetComponent<Player_Collision>();
            _player_EatFood = _transform.Find("EatFood").GetComponent<Player_EatFood>();
        }
        private void Update()
        {
            if (GameManagers.inst.gameState == GameState.Run)
            {
                // The sign of _speed sets the direction of the orbit; during a pow the DOTween
                // path moves the player instead.
                if (_atCirleGround != null && _isStartPow == false && _isTeaching1 == false && _isTeaching2 == false)
                {
                    _transform.RotateAround(_atCirleGround.GetCenterPoint(), Vector3.forward, _speed * Time.deltaTime);
                }
            }
        }
        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("CircleGroundLine"))
            {
                var circle = collision.GetComponent<CircleGroundLine>();
                // The touching circle becomes the target of the next jump until OnTriggerExit2D
                // clears it.
                _nextCirleGround = circle;
                if (PlayerData.inst.GetIsTeaching() == false)
                {
                    _isTeaching2 = true;
                    MainUI.inst.ShowTeaching(1);
                }
                // During a pow each crossed ring counts once, because its collider is switched off
                // as soon as it is hit.
                if (_isStartPow && _startCacleCombo)
                {
                    circle.SetColliderEnable(false);
                    _comboCnt++;
                    GameManagers.inst.ShowCombo(_comboCnt, _transform.position);
                    GameManagers.inst.Show_Score(_comboCnt, _transform.position);
                }
            }
        }
        public void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.CompareTag("CircleGroundLine"))
            {
                var circle = collision.GetComponent<CircleGroundLine>();
                if (_isStartPow)
                {
                }
                else if (_prevCircleGround != circle && _atCirleGround != circle && _startCacleCombo)
                {
                    // Leaving any ring that is neither the current nor the previous one, without
                    // having switched onto it, resets the combo.
                    RestComboCnt();
                }
                _nextCirleGround = null;
            }
        }
        /// <summary>
        /// Returns 1 for a positive _speed and -1 otherwise, zero included; it picks the side of
        /// transform.right on which the player is placed.
        /// </summary>
        int GetDir()
        {
            if (_speed > 0)
            {
                return 1;
            }
            return -1;
        }
        int _switchCirleSucessCnt = 0;
        private bool _isMoveCamera = false;
        /// <summary>
        /// Resets the combo, camera and circle state, but leaves _speed, _isOuter and the teaching
        /// flags unchanged.
        /// </summary>
        public void ClearData()
        {
            _isMoveCamera = false;
            _switchCirleSucessCnt = 0;
            _comboCnt = 0;
            _startCacleComboCnt = 0;
			_startCacleCombo = false;
            _atCirleGround = null;
            _nextCirleGround = null;
            _prevCircleGround = null;
            _isStartPow = false;
            _powEndCircle = null;
            _powEndCircle2 = null;
        }
        public void StartMoveCamera()
        {
            _isMoveCamera = true;
        }
        public CircleGroundLine GetDeathAtCircle()
        {
            return _deathAtCircleGround;
        }
        public void Death()
        {
            _deathAtCircleGround = _atCirleGround;
            ClearData();
            _transform.gameObject.SetActive(false);
            _deathParticleSystem.transform.position = _transform.position;
            _deathParticleSystem.Play();
        }
        private void RestComboCnt()
        {
            _startCacleCombo = false;
            _comboCnt = 0;
            _startCacleComboCnt = 0;
        }
        /// <summary>
        /// 切换内外
        /// </summary>
        public void SwitchInsiderOrOuter()
        {
            GameState gameState = GameManagers.inst.gameState;
            // Jumps are ignored unless the game state is Run.
            if (gameState != GameState.Run)
            {
                return;
            }
            Sounds.inst.PlayOneShotSound("UI", "jump");
            if (_nextCirleGround != null)//切换内外圈
            {
                //切换到下一个圈的状态************
                _collider.enabled = true;
                // Landing inside a ring turns on the player's own collider and turns off the body
                // collider, so touching rings does not end the game.
                _player_Collision._collider.enabled = false;
                _prevCircleGround = _atCirleGround;
                _atCirleGround = _nextCirleGround;
                // The player's trigger must not keep hitting the ring it now orbits; the previous
                // ring's collider is turned back on at the end of the switch.
                _atCirleGround.SetColliderEnable(false);//设置不可碰撞....
                                                        //改变旋转方向***********
                _speed = -_speed;
                if (_speed > 0)
                {
                    _speed = _atCirleGround._speed;
                }
                else
                {
                    _speed = -_atCirleGround._speed;
                }
                //切换到圈的位置.
                Vector2 pos1 = _atCirleGround.GetCenterPoint();
                Vector2 pos2 = _prevCircleGround.GetCenterPoint();
                // dir points from the new center toward the old one, so pos starts on the new ring
                // at the point that faces the circle just left.
                Vector2 dir = (pos2 - pos1).normalized;
                var angle = pos1.Sub(pos2).Angle();
                if (_speed > 0)
                {
                    angle += 180;
                }
                _transform.rotation = Quaternion.Euler(0, 0, angle);
                Vector2 pos = pos1;
                pos += dir * _atCirleGround.Radius;

                // Camera following starts on the second successful switch, and combo counting
                // starts with it.
                if (_isMoveCamera == false)
                {
                    _switchCirleSucessCnt++;
                    if (_switchCirleSucessCnt == 2)
                    {
                        _isMoveCamera = true;
                        _startCacleCombo = true;
                    }
                }

                // Otherwise counting starts after three switches. Once counting, every switch
                // outside a pow adds one to the combo.
                if (_startCacleCombo == false)
                {
                    _startCacleComboCnt++;
                    if (_startCacleComboCnt == 3)
                    {
                        _startCacleCombo = true;
                    }
                }
                if (_startCacleCombo && _isStartPow == false)
                {
                    _comboCnt++;
                    GameManagers.inst.ShowCombo(_comboCnt, pos);
                }
                // The player is pulled toward the new center by the offset so that it lands just
                // inside the ring. For example, radius 3 with offset 0.2 lands it 2.8 from the
                // center.
                pos += -dir * _switchCircleOffSet;//留点偏移量
                GameManagers.inst.Show_Score(_comboCnt, pos);
                _transform.position = pos;
                _isOuter = false;
                _prevCircleGround.SetColliderEnable(true);//设置可碰撞....
            }
            else
            {
                // With no touching circle, the player crosses to the other side of the same ring:
                // it is placed at the radius along transform.right and then moved the offset
                // inward or outward.
                if (_isOuter)//从外切换到内
                {
                    if (LG.Debug)
                    {
                        Debug.Log("圈内正常跳跃...外到内");
                    }
                    _collider.enabled = true;
                    _player_Collision._collider.enabled = false;
                    Vector3 pos2 = _atCirleGround.GetCenterPoint();
                    // With radius 3 and offset 0.2, the inward jump lands 2.8 from the center, and
                    // the outward jump below lands 3.2 from it.
                    pos2 += GetDir() * _transform.right * _atCirleGround.Radius;
                    pos2 -= GetDir() * _transform.right * _switchCircleOffSet;
                    _transform.position = pos2;
                    _isOuter = false;
                }
                else
                {
                    if (LG.Debug)
                    {
                        Debug.Log("圈内正常跳跃...内到外");
                    }
                    // On the outside the colliders are swapped, so Player_Collision ends the game
                    // if the player touches any ring.
                    _collider.enabled = false;
                    _player_Collision._collider.enabled = true;
                    Vector3 pos1 = _atCirleGround.GetCenterPoint();
                    pos1 += GetDir() * _transform.right * _atCirleGround.Radius;
                    pos1 += GetDir() * _transform.right * _switchCircleOffSet;//预留点偏移量...
                    _transform.position = pos1;
                    _isOuter = true;
                }
            }
        }
        /// <summary>
        /// Sets up the pow flight: the game-over body collider and the normal food collider go off,
        /// and only the collider of _player_EatAllFood stays on.
        /// </summary>
        private void CancelCoillder()
        {
            _player_Collision._collider.enabled = false;
            _player_EatFood._collider.enabled = false;
            _player_EatAllFood._collider.enabled = true;
        }
        /// <summary>
        /// Waypoints of the pow flight; each StartPow rebuilds the list.
        /// </summary>
        public List<Vector3> _powPaths = new List<Vector3>();
        public void StartPow()
        {
            // Short of circles, the flight stops before the last one, so it needs three past this one.
            if (GameManagers.inst.IsRun() == false || _isStartPow || GameManagers.inst.GetCircleIndex(_atCirleGround) + 3 >= GameManagers.inst.CircleCount)
            {
                return;
            }
            Sounds.inst.PlayOneShotSound("UI", "fadeout");
            _isStartPow = true;
            _isMoveCamera = true;
            _powPaths.Clear();
            _startCacleCombo = true;
            _player_Fire.SwitchPowStatus();
            // The flight covers up to ten circles after the current one and is capped at the last
            // index. For example, index 5 of 100 circles gives start 6 and target 16, while index
            // 5 of 10 circles gives target 9.
            int startCircleIndex = GameManagers.inst.GetCircleIndex(_atCirleGround) + 1;
            int circleCnt = GameManagers.inst.CircleCount;
            int fintTargetIndex = 0;
            int len = 10;
            if (startCircleIndex + len < circleCnt)
            {
                fintTargetIndex = startCircleIndex + len;
            }
            else
            {
                fintTargetIndex = circleCnt - 1;
            }
            // Centers are added up to the second-to-last circle in the range. There the path ends
            // on that circle's rim, on the side facing the last circle, which becomes
            // _powEndCircle. For example, start 6 and target 16 add the centers of circles 6 to
            // 14, then the rim point of circle 14, and the landing is on circle 15. The guard
            // above makes sure the loop always reaches target minus 2.
            for (int i = startCircleIndex; i < fintTargetIndex; i++)
            {
                var cg = GameManagers.inst.GetCircleAt(i);
                _powPaths.Add(cg.GetCenterPoint());
                if (i == fintTargetIndex - 2)
                {
                    _powEndCircle2 = cg;
                    _powEndCircle = GameManagers.inst.GetCircleAt(fintTargetIndex - 1);
                    _powEndDir = _powEndCircle.GetCenterPoint() - cg.GetCenterPoint();
                    _powEndPos = cg.GetCenterPoint();
                    _powEndPos += _powEndDir.normalized * cg.Radius;
                    _powPaths.Add(_powEndPos);
                    if (LG.Debug)
                    {
                        Debug.Log("end:" + i + "," + (fintTargetIndex - 1));
                    }
                    break;
                }
            }
            // Marks the circle before the landing one as previous, so that leaving its trigger
            // after the landing does not reset the combo.
            _prevCircleGround = _powEndCircle2;
            CancelCoillder();
            // The player's own collider stays on during the flight, so OnTriggerEnter2D still sees
            // each crossed ring and adds it to the combo.
            _collider.enabled = true;
            var time = 3f;
            // A linear Catmull-Rom path of three seconds; the UI pow timer gets the same duration.
            var tweener = _transform.DOPath(_powPaths.ToArray(), time, PathType.CatmullRom, PathMode.Full3D, 10)
                .SetEase(Ease.Linear)
                .OnUpdate(UpdatePowAngle)//更新一下角度
                .OnComplete(PowMoveFinish);
            // The options are set on the returned tweener: top-down 2D mode, rotation locked to Z
            // and oriented along the path. UpdatePowAngle then turns this heading by -90 degrees
            // on each update.
            tweener.plugOptions.mode = PathMode.TopDown2D;
            tweener.plugOptions.lockRotationAxis = AxisConstraint.Z;
            tweener.plugOptions.orientType = DG.Tweening.Plugins.Options.OrientType.ToPath;
            tweener.plugOptions.lookAhead = 0.01f;
            MainUI.inst.StartPowTime(time);
        }
        Vector3 _powEndDir;
        Vector3 _powEndPos;
        [SerializeField]
        CircleGroundLine _powEndCircle;
        [SerializeField]
        CircleGroundLine _powEndCircle2;
        /// <summary>
        /// Turns the player 90 degrees from its final heading, with the sign chosen by the orbit
        /// direction. It then nudges the player _switchCircleOffSet past the end rim along
        /// _powEndDir, toward the landing circle.
        /// </summary>
        private void PowMoveFinish()
        {
            var diff = 0f;
            if (_speed > 0)
            {
                diff = -90;
            }
            else
            {
                diff = 90;
            }
            var tAngle = _transform.eulerAngles.z + diff;
            _transform.rotation = Quaternion.Euler(0, 0, tAngle);

            Vector3 pos = _transform.position;
            pos += _powEndDir.normalized * _switchCircleOffSet;
            _transform.position = pos;
            _collider.enabled = true;

            _player_Fire.SwitchRunStatus();
            _player_EatFood._collider.enabled = true;

            // EatAllFood is parked at y -10 with its collider off, which undoes CancelCoillder.
            // The body collider stays off, which matches the inside state.
            Vector3 pos2 = _player_EatAllFood._transform.position;
            pos2.y = -10;
            _player_EatAllFood._transform.position = pos2;

            _player_EatAllFood._collider.enabled = false;

            // The landing circle becomes current with its collider off, as after a normal switch,
            // and the orbit resumes at the unchanged _speed.
            _powEndCircle.SetColliderEnable(false);//不可碰撞....
            _atCirleGround = _powEndCircle;
            _isStartPow = false;
        }
        void UpdatePowAngle()
        {
            // Keeps _player_EatAllFood at the player's height; its x stays where it is.
            var pos = _player_EatAllFood._transform.position;
            pos.y = _transform.position.y;
            _player_EatAllFood._transform.position = pos;

            var tAngle = _transform.eulerAngles.z - 90;
            _transform.rotation = Quaternion.Euler(0, 0, tAngle);
        }

        /// <summary>
        /// 初始化开始游戏
        /// </summary>
        public void InitStartGamePos()
        {
            // Puts the player and camera in the layout before a game: the player unrotated at (0,
            // -1), the camera at y 0 with orthographic size 4.5.
            _player_faces.RandFace();
            _atCirleGround = null;
            _nextCirleGround = null;
            _powEndCircle = null;
            _powEndCircle2 = null;
            _transform.position = new Vector3(0f, -1f, 0);
            _mainCamera.orthographicSize = 4.5f;
            _transform.rotation = Quaternion.identity;
            var v3 = _mainCamera.transform.position;
            v3.y = 0;
            _mainCamera.transform.position = v3;
            _player_Fire.SwitchInitStartGameStatus();
            _transform.gameObject.SetActive(true);
        }
        [Header("速度相关")]
        public float _speed = 360;
        public float _fixedSpeed = 50;
        public float _switchCircleOffSet = 0.2f;
        /// <summary>
        /// Speed falls with the square root of the radius, and the radius is stored in _radius. For
        /// example, _fixedSpeed 50 and radius 4 give 25.
        /// </summary>
        float GetSpeed(CircleGroundLine cg)
        {
            _radius = cg.Radius;
            var ts = _fixedSpeed / Mathf.Sqrt(_radius);
            return ts;
        }

        /// <summary>
        /// Counts switches toward the three that start combo counting when the camera rule has not
        /// already started it.
        /// </summary>
        public int _startCacleComboCnt = 0;
        public int _comboCnt = 0;
        /// <summary>
        /// 是否开始计算玩家连击
        /// </summary>
        public bool _startCacleCombo = false;
        /// <summary>
        /// 是否开始加速226圈
        /// </summary>
        public bool _isStartPow = false;
        Vector2 _size;
        float _width;
        public float _radius;
        /// <summary>
        /// 初始化玩家位置在圈的内部
        /// </summary>
        /// <param name="cg"></param>
        public void InitPlayerCircelGroundInside(CircleGroundLine cg)
        {
            // Starts the orbit inside cg, at the bottom of the ring raised by the offset and
            // rotated to -90 degrees. The colliders are set to the inside state, and the circle's
            // own collider is off.
            _player_EatAllFood.ClearData();
            _atCirleGround = cg;
            Vector3 pos = _atCirleGround.GetCenterPoint();
            pos.y -= _atCirleGround.Radius;
            pos.y += _switchCircleOffSet;
            var angle = _transform.eulerAngles;
            angle.z = -90f;
            _transform.rotation = Quaternion.Euler(angle);
            _transform.position = pos;
            _isOuter = false;
            SetColliderInsideOrOuter(false);
            _atCirleGround.SetColliderEnable(false);
            _speed = cg._speed;
            _player_Fire.SwitchRunStatus();
            if (PlayerData.inst.GetIsTeaching() == false)
            {
                _isTeaching1 = true;
                MainUI.inst.ShowTeaching(0);
            }
        }
        /// <summary>
        /// 玩家移动到静默位置
        /// </summary>
        /// <param name="firstCg"></param>
        public void MoveFirstTarget(CircleGroundLine firstCg)
        {
            _transform.gameObject.SetActive(true);
            // Both colliders are off during the two-second drop, so nothing triggers on the way.
            // The completion callback seats the player and switches the game to Run.
            _collider.enabled = false;
            _player_Collision._collider.enabled = false;
            Vector3 pos = firstCg.GetCenterPoint();
            pos.y -= firstCg.Radius;
            pos.y += _switchCircleOffSet;
            _transform.DOMoveY(pos.y, 2).SetEase(Ease.Linear).OnComplete(() =>
            {
                InitPlayerCircelGroundInside(firstCg);
                GameManagers.inst.SwitchMainToRun();
            });
            // The camera target is two radii above the landing point, which is the top of the ring
            // plus the offset. The camera moves over 2.5 seconds, half a second longer than the
            // player.
            pos.y += firstCg.Radius * 2;

            _mainCamera.transform.DOMoveY(pos.y, 2.5f).SetEase(Ease.Linear);

            float endValue = GameManagers.inst.GetInitCameraOrthoSize();
            _mainCamera.DOOrthoSize(endValue, 2f).SetEase(Ease.Linear);
        }

        private void SetColliderInsideOrOuter(bool isOuter)
        {
            if (isOuter)
            {
                _collider.enabled = false;
                _player_Collision._collider.enabled = true;
            }
            else
            {
                _collider.enabled = true;
                _player_Collision._collider.enabled = false;
            }
        }
        /// <summary>
        /// The player's own collider, on while inside a ring; it takes turns with the body collider
        /// of Player_Collision.
        /// </summary>
        BoxCollider2D _collider;
        public SpriteRenderer _bodySpriteRenderer;
    }
}
