/*
 * Runs one game at a time as a three-state loop on gameState: Main, Run and Over. Update reads the
 * mouse tap each frame. In Main, a tap with no circles laid calls StartGame, which lays the
 * circles and sends the player toward the first one; SwitchMainToRun then lets Update run the
 * game. In Run, a tap goes to Tap and RunGame spins the circles, lifts the camera, frees circles
 * below the view and adds new ones above. GameOver moves the game to Over, where the next tap
 * calls Home, which returns everything to the pools for the next game.
 */
using engine.pools;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    /// <summary>
    /// Starts and runs the game: reads the taps, lays the circles and food ahead of the player and
    /// frees them behind it, and keeps the camera on the player.
    /// </summary>
    public class GameManagers : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; other scripts and the example program reach the manager through it.
        /// </summary>
        public static GameManagers inst;

        public GameState gameState = GameState.Main;
        public Camera _mainCamera;
        public Sprite[] _circleSprites;
        public Sprite[] _viewSprites;
        public Color[] _colors;
        public float _initCameraOrthoSize = 6f;
        public float _cameraFollowSpeed = 3f;
        /// <summary>
        /// How far each circle reaches into the one before it.
        /// </summary>
        public float _circleOverlap = 0.4f;
        /// <summary>
        /// Circles that always stand ahead of the player.
        /// </summary>
        public int _circlesAhead = 12;

        GameObjectPool _circlePool;
        GameObjectPool _foodPool;
        GameObjectPool _comboPool;
        GameObjectPool _scorePool;
        /// <summary>
        /// Kept bottom to top: index 0 is the lowest circle, and new circles are only appended,
        /// each above the last.
        /// </summary>
        List<CircleGroundLine> _circles = new List<CircleGroundLine>();
        /// <summary>
        /// Numbers the circles of the current game; StartGame resets it, so each game's first
        /// circle gets 0.
        /// </summary>
        int _circleIdx;

        private void Awake()
        {
            inst = this;
        }

        void Start()
        {
            _circlePool = Pools.Create("p_circle", Resources.Load<GameObject>("Prefabs/CircleGroundLine"), 20, 100);
            _foodPool = Pools.Create("p_food", Resources.Load<GameObject>("Prefabs/Food"), 10, 50);
            _comboPool = Pools.Create("p_combo", Resources.Load<GameObject>("Prefabs/Combo"), 5, 20);
            _scorePool = Pools.Create("p_score", Resources.Load<GameObject>("Prefabs/ShowScore"), 5, 20);
            // Needs Player.inst, which is set in the player's Awake.
            Player.inst.InitStartGamePos();
        }

        void Update()
        {
            bool tap = Input.GetMouseButtonDown(0);
            if (gameState == GameState.Main)
            {
                // While the player moves in, the circles are laid and a tap waits for the run.
                if (tap && _circles.Count == 0)
                {
                    StartGame();
                }
            }
            else if (gameState == GameState.Run)
            {
                if (tap)
                {
                    Tap();
                }
                RunGame();
            }
            else if (tap)
            {
                Home();
            }
        }

        public bool IsRun()
        {
            return gameState == GameState.Run;
        }

        public void SwitchMainToRun()
        {
            gameState = GameState.Run;
        }

        public float GetInitCameraOrthoSize()
        {
            return _initCameraOrthoSize;
        }

        public int CircleCount
        {
            get { return _circles.Count; }
        }

        public int GetCircleIndex(CircleGroundLine cg)
        {
            return _circles.IndexOf(cg);
        }

        public CircleGroundLine GetCircleAt(int idx)
        {
            return _circles[idx];
        }

        public void ShowCombo(int comboCnt, Vector2 pos)
        {
            GameObject obj = _comboPool.Obtain();
            obj.transform.position = pos;
            obj.GetComponent<Combo>().SetCombo(comboCnt);
        }

        public void Show_Score(int comboCnt, Vector2 pos)
        {
            _scorePool.Obtain().GetComponent<ShowScore>().Show(comboCnt, pos);
        }

        public void GameOver()
        {
            // A second call in the same game, for example from a second collision, does nothing.
            if (gameState != GameState.Run)
            {
                return;
            }
            gameState = GameState.Over;
            Player.inst.Death();
            GameOverOtherBg.inst.Show();
            MainUI.inst.ShowGameOver(true);
        }

        private void StartGame()
        {
            MenuStartBg.inst.StartGame();
            MainUI.inst.ResetGame();
            _circleIdx = 0;
            CircleGroundLine first = AddCircle();
            // The `<=` gives 13 circles: the first plus 12 above it. That is the count RunGame
            // keeps while the player stands on index 0.
            while (_circles.Count <= _circlesAhead)
            {
                AddCircle();
            }
            Player.inst.MoveFirstTarget(first);
        }

        /// <summary>
        /// A tap while a teaching is up closes it; the one that closes teaching 1 also switches circles.
        /// </summary>
        private void Tap()
        {
            Player player = Player.inst;
            // A tap that closes teaching 1 does nothing else. A tap that closes teaching 2 also
            // saves that the teaching is done, and it still switches sides below.
            if (player._isTeaching1)
            {
                player._isTeaching1 = false;
                MainUI.inst.ShowTeaching(-1);
                return;
            }
            if (player._isTeaching2)
            {
                player._isTeaching2 = false;
                MainUI.inst.ShowTeaching(-1);
                PlayerData.inst.SetIsTeaching();
            }
            player.SwitchInsiderOrOuter();
        }

        private void RunGame()
        {
            foreach (CircleGroundLine cg in _circles)
            {
                cg.RunRotate();
                if (cg._food != null)
                {
                    cg._food.RunRotate();
                }
            }
            Player player = Player.inst;
            Transform cameraTransform = _mainCamera.transform;
            if (player.IsMoveCamera)
            {
                Vector3 pos = cameraTransform.position;
                // The camera moves a share of the gap each frame and never moves down. Example:
                // camera at y 2, player at 5, speed 3 and dt 1/60 give a factor of 0.05, so the
                // camera goes to 2.15.
                pos.y = Mathf.Max(pos.y, Mathf.Lerp(pos.y, player._transform.position.y, _cameraFollowSpeed * Time.deltaTime));
                cameraTransform.position = pos;
            }
            // This sits one and a half half-heights below the camera centre, half a view below its
            // bottom edge. With size 4.5 and the camera at y 10 it is 3.25.
            float bottom = cameraTransform.position.y - _mainCamera.orthographicSize * 1.5f;
            // A circle goes once its top (centre y plus radius) is under that line. The circle the
            // player stands on always stays.
            while (_circles[0] != player._atCirleGround && _circles[0].GetCenterPoint().y + _circles[0].Radius < bottom)
            {
                FreeCircle(_circles[0]);
                _circles.RemoveAt(0);
            }
            // Keeps 12 circles above the player's. If the player's circle is not in the list,
            // IndexOf gives -1 and circles are added until there are 12.
            while (_circles.Count - 1 - GetCircleIndex(player._atCirleGround) < _circlesAhead)
            {
                AddCircle();
            }
        }

        private CircleGroundLine AddCircle()
        {
            CircleGroundLine cg = _circlePool.Obtain().GetComponent<CircleGroundLine>();
            // Pooled objects come back with old values, so each field is set again here.
            cg._isFree = false;
            cg._idx = _circleIdx++;
            cg.SetCircleSprite(_circleSprites[Random.Range(0, _circleSprites.Length)]);
            cg.SetColliderEnable(true);
            cg.SetColor(_colors[Random.Range(0, _colors.Length)]);
            cg._speed = Random.Range(90f, 150f);
            // The first stands on y = 0 above the player; each next one reaches a little into the
            // one before it, at most 40 degrees from straight up, within the view's width.
            Vector2 pos = new Vector2(0, cg.Radius);
            if (_circles.Count > 0)
            {
                CircleGroundLine prev = _circles[_circles.Count - 1];
                Vector2 prevPos = prev.GetCenterPoint();
                // Centres this far apart make the rings overlap by 0.4. Example: previous circle r
                // 1.5 at (0, 1.5), new r 1.2, so dist is 2.3. An angle of 30° gives x 1.15 and y
                // 1.5 + √(5.29 − 1.3225) ≈ 3.49.
                float dist = prev.Radius + cg.Radius - _circleOverlap;
                float maxX = _initCameraOrthoSize * _mainCamera.aspect - cg.Radius;
                float x = Mathf.Clamp(prevPos.x + Mathf.Sin(Random.Range(-40f, 40f) * Mathf.Deg2Rad) * dist, -maxX, maxX);
                // The y comes from dist and the clamped x, so a clamp toward the edge never
                // changes the centre distance.
                pos = new Vector2(x, prevPos.y + Mathf.Sqrt(dist * dist - (x - prevPos.x) * (x - prevPos.x)));
            }
            cg.SetCirclePos(pos);
            // Only every tenth circle (0, 10, 20 …) shows its number.
            string text = cg._idx % 10 == 0 ? cg._idx.ToString() : "";
            cg.SetViewSprite(_viewSprites[Random.Range(0, _viewSprites.Length)], Vector3.one * Random.Range(0.5f, 1f), text);
            cg.StartAutoRunRoate();
            // The first circle never gets food; each later one gets food half the time.
            if (_circles.Count > 0 && Random.Range(0f, 1f) < 0.5f)
            {
                AddFood(cg);
            }
            _circles.Add(cg);
            return cg;
        }

        private void AddFood(CircleGroundLine cg)
        {
            Food food = _foodPool.Obtain().GetComponent<Food>();
            food._isFree = false;
            food._isPow = false;
            food._collider.enabled = true;
            food._circleGroundLine = cg;
            cg._food = food;
            // Beside the ring, on the side toward the middle of the view, just past where a jump
            // outwards lands.
            Vector3 pos = cg.GetCenterPoint();
            // Example: a centre at x 1.0, radius 1.2 and food radius 0.2 put the food at x −0.5. A
            // centre at exactly 0 puts the food on the right.
            pos.x += (pos.x > 0 ? -1 : 1) * (cg.Radius + food.Radius + 0.1f);
            food._transform.position = pos;
            food.StartAutoRunRoate();
        }

        /// <summary>
        /// The circle's food goes back to its pool with it.
        /// </summary>
        private void FreeCircle(CircleGroundLine cg)
        {
            if (cg._food != null)
            {
                cg._food.Free();
            }
            cg.Free();
        }

        /// <summary>
        /// After a game over: everything back to the pools and the player at its menu place.
        /// </summary>
        private void Home()
        {
            foreach (CircleGroundLine cg in _circles)
            {
                FreeCircle(cg);
            }
            // Without the clear, the Main state's empty-list check would block the next start.
            _circles.Clear();
            GameOverOtherBg.inst.Hide();
            MenuStartBg.inst.Home();
            MainUI.inst.ShowGameOver(false);
            Player.inst.InitStartGamePos();
            gameState = GameState.Main;
        }
    }
}
