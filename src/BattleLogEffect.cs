/*
 * Shows floating battle text over world objects. BattleLogMgr turns each log request into an
 * action queued under the target's GameObject name, and its LateUpdate runs at most one action per
 * name per frame. Each action rents a BattleLogEffect from BattleLogEffectPool, calls SetCamera,
 * then calls Show or EnemyShow. Those methods place the label at the target's screen point, set
 * its text, font size and outline colour, and enable it. While the label is active, its LateUpdate
 * re-projects the target each frame so the label follows it, and a 3-second WaitForSeconds
 * callback calls Sleep and hands the label back to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UniRx.Toolkit;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pooled label. SetCamera must run before Show or EnemyShow, because both project _target
/// through _camera straight away.
/// </summary>
public class BattleLogEffect : MonoBehaviour
{
    private RectTransform _rect;
    private Transform _target;
    private Camera _camera;
    private Text _text;
    private Color _defColor;
    private Sequence _seq;
    public float _tween_move_y = 100f;
    public float _tween_move_x = -2f;
    public float _tween_time = 1f;
    public float _tween_fade_delay_time = 0.8f;
    public float _tween_fade_duration = 0.2f;
    public Ease _easeType = Ease.OutCubic;
    private Sprite _sp;
    private Vector3 _posY;
    /// <summary>
    /// True from a Show or EnemyShow call until Sleep; LateUpdate tracks the target only while it
    /// is set.
    /// </summary>
    private bool _disposable = false;

    private readonly Vector2 zero_vector2 = new Vector2(0, 0);

    private GameObject[] nums;
    private int showvalue;
    /// <summary>
    /// World-space offset from the target, fixed for one showing. A Vector2 offset arrives here
    /// with a z of 0, and the Vector3 offsets BattleLogMgr passes lose their z when converted to
    /// the Vector2 parameter.
    /// </summary>
    private Vector3 _offset;

    private TypefaceAnimator m_txtanimator;

    /// <summary>
    /// _defColor is read once here so that Sleep can put back the prefab's text colour after a
    /// show.
    /// </summary>
    public void Awake()
    {
        _rect = GetComponent<RectTransform>();
        _text = GetComponent<Text>();
        m_txtanimator = GetComponent<TypefaceAnimator>();
        _defColor = _text.color;
    }

    /// <summary>
    /// Puts the label back in its spawn state (hidden, empty, scale 1, local origin) so the next
    /// renter starts from the same place; this also undoes the 2x scale that critical logs tween
    /// to.
    /// </summary>
    public void Sleep()
    {
        _disposable = false;
        _seq.Kill(false);
        _seq = null;
        _text.text = string.Empty;
        _text.color = _defColor;
        _rect.localScale = new Vector3(1, 1, 1);
        _rect.localPosition = new Vector3(0, 0, 0);
        _posY = new Vector3(0, 0, 0);
        _text.enabled = false;
    }

    /// <summary>
    /// 演出開始
    /// </summary>
    public void Show(BattleLogEffectPool pool, string message, int size, Color color)
    {
        // Passes a zero offset, so the label sits exactly on the target's projected point.
        Show(pool, message, size, color, zero_vector2);
    }

    /// <summary>
    /// 演出開始
    /// </summary>
    public void Show(BattleLogEffectPool pool, string message, int size, Color color, Vector2 offset)
    {
        _disposable = true;
        _offset = offset;
        // The offset is added in world units before WorldToScreenPoint, so it moves the tracked
        // world point rather than the screen position.
        var pos = _camera.WorldToScreenPoint(_target.position + _offset);
        _rect.position = pos;
        _text.text =  message;
        _text.fontSize = size;
        _text.GetComponent<Outline>().effectColor = color;
        _text.enabled = true;
        // The callback calls Sleep before Return, so the label is hidden and no longer tracking by
        // the time the pool holds it again.
        MonoBehaviourExtension.WaitForSeconds(this, 3, () =>
        {
            Sleep();
            pool.Return(this);
        });
    }



    /// <summary>
    /// 演出開始
    /// </summary>
    public void Show(BattleLogEffectPool pool, int message, int size, Color color, Vector2 offset)
    {
        _disposable = true;
        _offset = offset;
        var pos = _camera.WorldToScreenPoint(_target.position + _offset);
        _rect.position = pos;
    }


    /// <summary>
    /// 演出開始
    /// </summary>
    public void EnemyShow(BattleLogEffectPool pool, string message, int size, Color color, Vector2 offset)
    {
        _disposable = true;
        // Adds a random jitter in [-1, 1] on x and y. For example, offset (0, 2) with a jitter of
        // (0.3, -0.5) gives _offset (0.3, 1.5, 0), which spreads repeated hits on one target.
        _offset = offset + new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        var pos = _camera.WorldToScreenPoint(_target.position + _offset);
        _rect.position = pos;
        _text.text = message;
        _text.fontSize = size;
        _text.GetComponent<Outline>().effectColor = color;
        _text.enabled = true;
        MonoBehaviourExtension.WaitForSeconds(this, 3,() =>
        {
            Sleep();
            pool.Return(this);
        });
    }

    /// <summary>
    /// Re-projects the target every frame so the label follows a moving target or camera. It skips
    /// the update when the target is null or VGQuestCameraMgr.IsNull reports the camera, which
    /// leaves the label where it last was.
    /// </summary>
    private void LateUpdate()
    {
        if (_disposable)
        {
            if (_target != null)
            {
                if (!VGQuestCameraMgr.IsNull(_camera))
                {
                    var pos = _camera.WorldToScreenPoint(_target.position + _offset + _posY);
                    _rect.position = pos;
                }
            }
        }
    }

    public void SetCamera(Camera aCamera, Transform aTarget)
    {
        _camera = aCamera;
        _target = aTarget;
    }
}

/// <summary>
/// Creates labels lazily as children of the parent given at construction; BattleLogMgr passes its
/// canvas transform.
/// </summary>
public class BattleLogEffectPool : ObjectPool<BattleLogEffect>
{
    private readonly BattleLogEffect _prefab;
    private readonly Transform _parent;

    public BattleLogEffectPool(BattleLogEffect prefab, Transform parent)
    {
        _prefab = prefab;
        _parent = parent;
    }

    protected override BattleLogEffect CreateInstance()
    {
        return GameObject.Instantiate<BattleLogEffect>(_prefab, _parent);
    }

    /// <summary>
    /// Both hooks only defer to the base pool behaviour.
    /// </summary>
    protected override void OnBeforeRent(BattleLogEffect instance)
    {
        base.OnBeforeRent(instance);
    }

    protected override void OnBeforeReturn(BattleLogEffect instance)
    {
        base.OnBeforeReturn(instance);
    }
}
/// <summary>
/// Scene singleton for battle logs. Its public log methods only enqueue actions, and nothing
/// appears until LateUpdate drains the queues.
/// </summary>
public class BattleLogMgr : MonoBehaviour
{
    public enum LogType
    {
        up,
        slide,
    }

    [SerializeField]
    private Canvas _targetCanvs;
    [SerializeField]
    private BattleLogEffect _log_obj;
    [SerializeField]
    public GameObject show_sprite;
    [SerializeField]
    private Sprite _0;
    [SerializeField]
    private Sprite _1;
    [SerializeField]
    private Sprite _2;
    [SerializeField]
    private Sprite _3;
    [SerializeField]
    private Sprite _4;
    [SerializeField]
    private Sprite _5;
    [SerializeField]
    private Sprite _6;
    [SerializeField]
    private Sprite _7;
    [SerializeField]
    private Sprite _8;
    [SerializeField]
    private Sprite _9;

    private static readonly Vector3 vecZero = new Vector3(0f, 0f, 0f);
    private static readonly Color defColor = Color.red;
    /// <summary>
    /// Default colour used by the short LogShow overload.
    /// </summary>
    private static readonly Color PlayerColor = Color.blue;

    /// <summary>
    /// Maps each decimal digit character to its sprite for the numeric LogShow; only '0' to '9' are
    /// keys.
    /// </summary>
    private Dictionary<char, Sprite> dicSprite;
    public float width = 0;


    private int showValue;

    /// <summary>
    /// One FIFO queue per target GameObject name. Targets that share a name share a queue, so their
    /// logs come out staggered together, and emptied queues stay in the dictionary.
    /// </summary>
    private Dictionary<string, System.Collections.Generic.Queue<System.Action>> que = new Dictionary<string, Queue<Action>>();


    public GameObject[] numSpriteGrid;
    public GameObject _logObj;
    /// <summary>
    /// Frame in which numSpriteGrid was last built. The starting value of -1 never matches
    /// Time.frameCount, so the first numeric log always starts a fresh grid.
    /// </summary>
    private int numSpriteFrame = -1;



    private BattleLogEffectPool _log_pool;
    public Camera _cam;

    //　Color
    Color RedBlack = new Color(178f / 255f, 1 / 255f, 37 / 255f, 128f / 255f);
    

    /// <summary>
    /// インスタンスにアクセスする為のプロパティ
    /// </summary>
    public static BattleLogMgr Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// シーンに配置されますインスタンス
    /// </summary>
    private static BattleLogMgr _instance;

    /// <summary>
    /// ゲーム開始時の初期化
    /// </summary>
    private void Awake()
    {
        // A later Awake on another instance replaces this reference. The pool and digit map are
        // created here, so the log methods need Awake to have run first.
        _instance = this;
        _log_pool = new BattleLogEffectPool(_log_obj, _targetCanvs.transform);
        dicSprite = new Dictionary<char, Sprite>()
        { { '0',_0 }, { '1',_1 }, { '2',_2 }, { '3',_3 }, { '4' ,_4}, {'5',_5},{'6',_6},{'7',_7},{'8',_8 },{ '9' , _9 } };
    }
    /// <summary>
    /// Runs at most one action per name per frame. For example, three requests for "Enemy1" and one
    /// for "Enemy2" in the same frame show Enemy2's log and Enemy1's first log now, and Enemy1's
    /// other two over the next two frames.
    /// </summary>
    private void LateUpdate()
    {
        if (que.Count != 0)
        {

            foreach (var item in que)
            {
                var A = item.Value;
                if (A.Count != 0)
                {
                    var B = A.Dequeue();
                    B();
                }
            }
        }
    }

    /// <summary>
    /// 数値を受け取るメソッド
    /// </summary>
    public int Value
    {
        // Holds the last number passed to the numeric LogShow; it is set when the request is
        // queued, not when it is shown.
        get
        {
            return showValue;
        }
        set
        {
            showValue = value;
        }
    }
    /// <summary>
    /// 指定されたターゲットの天辺10cm上にログを表示する。
    /// </summary>
    public void LogShow(string message, Transform _this, int size, Vector3 offset)
    {
        // Uses PlayerColor and the up style.
        LogShow(message, _this, size,offset, PlayerColor);
    }

    /// <summary>
    /// 指定されたターゲットの天辺5cm上にクリティカルのログを表示する。
    /// </summary>
    public void CriticalLogShow(string message, Transform target, Vector3 offset, Color color,LogType logType = LogType.up)
    {
        // The camera check runs when the action is drained, not when it is queued. A request whose
        // action runs while _cam is still unset is consumed and shows nothing.
        Action A = () =>
        {
            if (!_cam) return;
            var effect = _log_pool.Rent();

            // Tweens the label to 2x scale over 0.5 s; Sleep sets the scale back to 1 when the
            // label is recycled.
            effect.transform.GetComponent<RectTransform>().DOScale(new Vector3(2, 2), 0.5f);
            effect.SetCamera(_cam, target);
            switch (logType)
            {
                case BattleLogMgr.LogType.up:
                    // Font size is fixed at 15 here. The up style uses RedBlack and the slide
                    // style uses plain red.
                    effect.Show(this._log_pool, "CRITICAL!\n" + message + "!", 15, RedBlack, offset);
                    break;
                case BattleLogMgr.LogType.slide:
                    effect.EnemyShow(this._log_pool, "CRITICAL!\n" + message + "!", 15, Color.red, offset);
                    break;
                default:
                    break;
            }


        };
        // The first request for a name creates its queue; later requests append to it.
        if (!que.ContainsKey(target.gameObject.name))
        {
            Queue<Action> aQueue = new Queue<Action>();
            aQueue.Enqueue(A);
            que.Add(target.gameObject.name, aQueue);
        }
        else
        {
            que[target.gameObject.name].Enqueue(A);
        }
    }

    /// <summary>
    /// 指定されたターゲットの天辺10cm上にログを表示する。
    /// </summary>
    public void LogShow(string message, Transform target, int size, Vector3 offset, Color color, LogType logType = LogType.up)
    {
        //指定したターゲットの下に出力させる。
        Action A = () =>
        {
            if (!_cam) return;
            var effect = _log_pool.Rent();
            effect.SetCamera(_cam, target);
            switch (logType)
            {
                case BattleLogMgr.LogType.up:
                    effect.Show(this._log_pool, message, size, color, offset);
                    break;
                case BattleLogMgr.LogType.slide:
                    effect.EnemyShow(this._log_pool, message, size, color, offset);
                    break;
                default:
                    break;
            }

        };
        if (!que.ContainsKey(target.gameObject.name))
        {
            Queue<Action> aQueue = new Queue<Action>();
            aQueue.Enqueue(A);
            que.Add(target.gameObject.name, aQueue);
        }
        else
        {
            que[target.gameObject.name].Enqueue(A);
        }
    }

    /// <summary>
    /// 指定されたターゲットの天辺5cm上にクリティカルのログを表示する。
    /// </summary>
    /// //数値用
    public void CriticalLogShow(int message, Transform target, Vector3 offset, Color color, LogType logType = LogType.up)
    {
        Action A = () =>
        {
            if (!_cam) return;
          
            var effect = _log_pool.Rent();
            
            effect.transform.GetComponent<RectTransform>().DOScale(new Vector3(2, 2), 0.5f);
            effect.SetCamera(_cam, target);
            switch (logType)
            {
                case BattleLogMgr.LogType.up:
                    effect.Show(this._log_pool, "CRITICAL!\n" + message + "!", 15, RedBlack, offset);
                    break;
                case BattleLogMgr.LogType.slide:
                    effect.EnemyShow(this._log_pool, "CRITICAL!\n" + message + "!", 15, Color.red, offset);
                    break;
                default:
                    break;
            }

           
        };
        if (!que.ContainsKey(target.gameObject.name))
        {
            Queue<Action> aQueue = new Queue<Action>();
            aQueue.Enqueue(A);
            que.Add(target.gameObject.name, aQueue);
        }
        else
        {
            que[target.gameObject.name].Enqueue(A);
        }
    }

    public void LogShow(int message, Transform target, int size, Vector3 offset, Color color, LogType logType = LogType.up)
    {
        //グローバル変数に受け渡し
        Value = message;

        //指定したターゲットの下に出力させる。
        Action A = () =>
        {
            if (!_cam) return;
            var effect = _log_pool.Rent();
            string format = message.ToString();
            // Digits start 0.5 units left of and 7 units above the target's world position.
            Vector3 logPos = new Vector3(target.transform.position.x - 0.5f, target.transform.position.y + 7, target.transform.position.z);
            int start = 0;
            // Later numeric logs in the same frame append digits to the grid instead of clearing
            // it. For example, 123 then 45 in one frame give start 0 and then 3, and an array of
            // 5. Each number is placed from (i - start) * width, so both begin at logPos.
            if (numSpriteGrid != null && numSpriteFrame == Time.frameCount)
            {
                start = numSpriteGrid.Length;
            }
            else
            {
                //Logの親オブジェクトのポジションを移動させる。
                _logObj.transform.position = logPos;
                // For the first numeric log in a frame, _logObj moves to this target's logPos and
                // the previous grid is destroyed before rebuilding.
                if (numSpriteGrid != null)
                {
                    //前のオブジェクトが残っていた時削除する
                    foreach (GameObject item in numSpriteGrid)
                    {
                        Destroy(item);
                    }
                    numSpriteGrid = null;
                }
            }
            numSpriteFrame = Time.frameCount;
            // Array.Resize allocates a new array when numSpriteGrid is null and keeps existing
            // entries when growing.
            Array.Resize(ref numSpriteGrid, start + format.Length);
            for (int i = start; i < numSpriteGrid.Length; i++)
            {
                numSpriteGrid[i] = Instantiate(show_sprite);
                numSpriteGrid[i].transform.SetParent(_logObj.transform);
                // TransformVector applies _logObj's rotation and scale to the spacing, so digits
                // step along its local x axis, width units apart.
                numSpriteGrid[i].transform.position = logPos + _logObj.transform.TransformVector(new Vector3((i - start) * width, 0));
                // Every character of format must be a key of dicSprite, so message is expected to
                // be non-negative.
                numSpriteGrid[i].GetComponent<SpriteRenderer>().sprite = dicSprite[format[i - start]];
            }
            
            effect.SetCamera(_cam, target);
            switch (logType)
            {
                case BattleLogMgr.LogType.up:
                    // This call goes to the overload that takes an int message.
                    effect.Show(this._log_pool, message, size, color, offset);
                    break;
                case BattleLogMgr.LogType.slide:
                    // Concatenating with the empty strings turns the number into its decimal text.
                    effect.EnemyShow(this._log_pool, string.Empty + message + string.Empty, size, color, offset);
                    break;
                default:
                    break;
            }
        };
     
        if (!que.ContainsKey(target.gameObject.name))
        {
            Queue<Action> aQueue = new Queue<Action>();
            aQueue.Enqueue(A);
            que.Add(target.gameObject.name, aQueue);
        }
        else
        {
            que[target.gameObject.name].Enqueue(A);
        }
    }

    /// <summary>
    /// Messageに文字が入っていた場合、ここからクリティカルか通常攻撃かを識別してくれる
    /// </summary>
    public void LogShow(string message, bool critical, Transform target, int size, Vector3 offset, Color color, LogType logType = LogType.up)
    {
        
        // In the critical path, size is not passed on and the critical size of 15 applies.
        if (critical)
            CriticalLogShow(message, target, offset, color, logType);
        else
            LogShow(message, target, size, offset,color, logType);
    }

    /// <summary>
    /// 属性が不一致だった際にうけるログ
    /// </summary>
    public void AttoributeLogShow(string message, Transform target, Vector3 offset)
    {
        Action A = () =>
        {
            if (!_cam) return;
            var effect = _log_pool.Rent();
            effect.SetCamera(_cam, target);
            // Always uses the up style, with font size 40, RedBlack and a "Weak!" prefix.
            effect.Show(this._log_pool, "Weak!" + message,40, RedBlack, offset);
        };
        if (!que.ContainsKey(target.gameObject.name))
        {
            Queue<Action> aQueue = new Queue<Action>();
            aQueue.Enqueue(A);
            que.Add(target.gameObject.name, aQueue);
        }
        else
        {
            que[target.gameObject.name].Enqueue(A);
        }

    }


    /// <summary>
    /// クエストのシーンから抜けたときにプールに格納されているログを削除する。
    /// </summary>
    public void LogClear()
    {
        // Clears the labels held in the pool.
        _log_pool.Clear(true);
    }
}
