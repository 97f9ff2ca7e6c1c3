/*
 * Controls one pooled ball on the board. Init builds its data once. InitBall or InitBomb then set
 * type, power, size, mass, drag, material and number label, and activate the ball. Ball_AddForce
 * launches it and sets m_bRuning; while that flag is true, FixedUpdate pins the height to fLockY
 * and records position and velocity. The collision handlers send bomb contacts to
 * Manager_Game.Bomb_Collision and equal-power pairs to CombineBall. CollectMe returns rings and
 * effects to Manager_BackUP, hides the ball, parks it at y 10000 and makes the body kinematic.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ctr_Ball : MonoBehaviour {
    /// <summary>
    /// The number shown on the label. It is compared between two balls to decide a merge.
    /// </summary>
    private int m_nPowerValue = 1;

    private State_Ball m_CurState;
    private Type_Ball m_BallType;

    List<ScaleData_Anima> BallBornAnima;
    List<ScaleData_Anima> BallCombineAnima;
    Anima_Scale m_Anima;
    /// <summary>
    /// Level from GetBallLV of the raw power, used minus 1 as the material index of a skin.
    /// </summary>
    private int m_ColLv = 0;
    float m_fScaleValue;

    MeshRenderer m_Render;
    Rigidbody m_Body;
    LockTarget m_Lock;
    Vector3 vTempPos = Vector3.zero;
    Delay_Time m_EffectTrans;
    Transform m_RingTrans;
    Delay_Time m_RingEffct;
    Delay_Time m_RandomEffect;
    /// <summary>
    /// Gates FixedUpdate. InitBall and InitBomb clear it; only Ball_AddForce or SetRunning(true)
    /// set it again.
    /// </summary>
    bool m_bRuning = true;

    /// <summary>
    /// Set from bFirstBorn in InitBall. The first contact with an unequal ball plays the collision
    /// effect instead of the hit sound, then this flag is cleared.
    /// </summary>
    private bool bFirstCollison = false;
    /// <summary>
    /// Height that Ball_AddForce and FixedUpdate pin the ball to: 0.5 for a bomb, m_fScaleValue for
    /// a normal ball.
    /// </summary>
    private float fLockY = 0;

    public Type_Ball BallType
    {
        get
        {
            return m_BallType;
        }
    }

    public State_Ball BallState
    {
        get
        {
            return m_CurState;
        }
    }

    public float ScaleValue
    {
        get
        {
            return m_fScaleValue;
        }
    }

    public int ColLv
    {
        get
        {
            return m_ColLv;
        }
    }

    public int PowerNum
    {
        get
        {
            return m_nPowerValue;
        }
    }

    /// <summary>
    /// Any read creates the label on first use: an instance of TextPre under Root_Text, targeting
    /// this transform. Skipping the read is the only way to avoid creating one.
    /// </summary>
    public LockTarget NumLock
    {
        get
        {
            if(m_Lock == null)
            {
                GameObject curText = Instantiate(Manager_Game._Instance.TextPre, Vector3.zero, Quaternion.identity);
                m_Lock = curText.GetComponent<LockTarget>();
                m_Lock.transform.SetParent(Manager_Game._Instance.Root_Text);
                m_Lock.SetTarget(transform);
                m_Lock.transform.localScale = Vector3.one;
            }
            return m_Lock;
        }
    }

    /// <summary>
    /// m_Render doubles as the "already initialised" flag. InitBall and ReSizeBall both call this,
    /// so either may run first.
    /// </summary>
    private void Init()
    {
        if(m_Render != null)
        {
            return;
        }

        m_Render = transform.GetComponent<MeshRenderer>();

        BallBornAnima = new List<ScaleData_Anima>();
        BallCombineAnima = new List<ScaleData_Anima>();

        ScaleData_Anima tempValue = new ScaleData_Anima();
        tempValue.fScale = 1f;
        tempValue.fScaleSpeed = 2;
        tempValue.bAdd = true;
        BallBornAnima.Add(tempValue);

        m_Anima = transform.GetComponent<Anima_Scale>();

        tempValue = new ScaleData_Anima();
        tempValue.fScale = 1f;
        tempValue.fScaleSpeed = 2;
        tempValue.bAdd = true;
        BallCombineAnima.Add(tempValue);

        tempValue = new ScaleData_Anima();
        tempValue.fScale = 1f;
        tempValue.fScaleSpeed = 2;
        tempValue.bAdd = true;
        BallCombineAnima.Add(tempValue);
    }
    
    /// <summary>
    /// The id is taken mod 200, so 205 acts as 5; a negative id stays negative and falls to
    /// default. The current ring and ring effect go back to the pool first. Ids 1–3 attach a ring
    /// at the local origin. Ids 4–6 attach an effect of Type_Ring1 + (id - 4), so id 5 gives
    /// Type_Ring2. Any other id leaves no ring. m_RandomEffect is not touched here.
    /// </summary>
    public void AddToRing(int id)
    {
        id %= 200;

        if (m_RingTrans != null)
        {
            Manager_BackUP._Instance.CollectRing(m_RingTrans);
        }
        if (m_RingEffct != null)
        {
            Manager_BackUP._Instance.CollectEffect(m_RingEffct.MeType, m_RingEffct);
        }
        m_RingEffct = null;
        m_RingTrans = null;

        switch (id)
        {
            case 1:
            case 2:
            case 3:
                m_RingTrans = Manager_BackUP._Instance.GetRing();
                m_RingTrans.SetParent(transform);
                m_RingTrans.localPosition = Vector3.zero;
                m_RingTrans.localScale = Vector3.one;
                m_RingTrans.gameObject.SetActive(true);

                Const_Data.GetRandom(10, 13);
                break;
            case 4:
            case 5:
            case 6:
                if (m_RingEffct == null)
                {
                    m_RingEffct = Manager_BackUP._Instance.GetEffectObj(Type_Obj.Type_Ring1 + (id - 4));
                    m_RingEffct.transform.SetParent(transform);
                    m_RingEffct.transform.localScale = Vector3.one;
                    m_RingEffct.gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Releases the ring, the ring effect and the Random-type effect. The Flash effect in
    /// m_EffectTrans is released only by CollectMe.
    /// </summary>
    public void ClearRing()
    {
        if (m_RingTrans != null)
        {
            Manager_BackUP._Instance.CollectRing(m_RingTrans);
        }
        m_RingTrans = null;

        if (m_RingEffct != null)
        {
            Manager_BackUP._Instance.CollectEffect(m_RingEffct.MeType, m_RingEffct);
        }
        m_RingEffct = null;

        if (m_RandomEffect != null)
        {
            Manager_BackUP._Instance.CollectEffect(m_RandomEffect.MeType, m_RandomEffect);
        }
        m_RandomEffect = null;
    }

    /// <summary>
    /// Power below m_nMinPower is raised to it, then shifted so the minimum maps to GetBallLV(1).
    /// Size and mass therefore follow power relative to the minimum, while m_ColLv follows the raw
    /// power. If the shifted lookup returns 3, scale is DefaultRadius + 2·IntervalValue and mass is
    /// DefaultWeight + 2·WeightValue. Material, label and fLockY are left unchanged.
    /// </summary>
    public void ReSizeBall(int nPower)
    {
        Init();

        int nRealPower = nPower <= Manager_Game._Instance.m_nMinPower ? Manager_Game._Instance.m_nMinPower : nPower;
        nRealPower -= Manager_Game._Instance.m_nMinPower;
        nRealPower = Manager_Math._Instance.GetBallLV(nRealPower + 1);
        m_ColLv = Manager_Math._Instance.GetBallLV(nPower);
        m_fScaleValue = Manager_Game._Instance.DefaultRadius + Manager_Game._Instance.IntervalValue * (nRealPower - 1);

        if (m_Body == null)
            m_Body = gameObject.GetComponent<Rigidbody>();
        m_Body.mass = Manager_Game._Instance.DefaultWeight + (nRealPower - 1) * Manager_Game._Instance.WeightValue;
        m_Body.drag = Manager_Game._Instance.fDragValue;

        Vector3 vTemp = transform.position;
        // The height is set from the new size: 0.3 × scale.
        vTemp.y = 0.3f * m_fScaleValue;
        transform.position = vTemp;

        transform.localScale = Vector3.one * m_fScaleValue;
    }

    /// <summary>
    /// The collider starts as a trigger, so other balls pass through the bomb until OnTriggerEnter
    /// meets a "Ball_Touth" tag. Mass is computed as for level 6 (5 steps above DefaultWeight).
    /// Power, material and label are left unchanged.
    /// </summary>
    public void InitBomb()
    {
        m_BallType = Type_Ball.Type_Bomb;
        m_CurState = State_Ball.State_Born;
        m_fScaleValue = 1f;
        m_bRuning = false;

        if (m_Body == null)
            m_Body = gameObject.GetComponent<Rigidbody>();
        SphereCollider col = gameObject.GetComponent<SphereCollider>();
        col.isTrigger = true;

        m_Body.mass = Manager_Game._Instance.DefaultWeight + 5 * Manager_Game._Instance.WeightValue;
        m_Body.drag = Manager_Game._Instance.fDragValue;
        gameObject.name = "Bomb";
        SetAct(true);
        fLockY = 0.5f;
        Vector3 vTemp = transform.position;
        vTemp.y = 0.5f;
        transform.position = vTemp;
        transform.localScale = Vector3.one * m_fScaleValue;

        // Resetting the records makes GetRecordPos and GetRecordVelocity return the spawn point
        // and zero until the ball runs.
        m_vRecordPos = transform.localPosition;
        m_vRecordVelocity = Vector3.zero;
    }

    public void InitBall(State_Ball BallState, int nPower, Type_Ball balltype = Type_Ball.Type_Normal, bool bFirstBorn = false)
    {
        Init();

        bFirstCollison = bFirstBorn;
        m_BallType = balltype;
        m_CurState = BallState;
        m_nPowerValue = nPower;
        // Same size and mass derivation as ReSizeBall. The material here comes from the player's
        // skin at index m_ColLv - 1.
        int nRealPower = nPower <= Manager_Game._Instance.m_nMinPower ? Manager_Game._Instance.m_nMinPower : nPower;
        nRealPower -= Manager_Game._Instance.m_nMinPower;
        nRealPower = Manager_Math._Instance.GetBallLV(nRealPower + 1);
        m_ColLv = Manager_Math._Instance.GetBallLV(nPower);
        m_fScaleValue = Manager_Game._Instance.DefaultRadius + Manager_Game._Instance.IntervalValue * (nRealPower - 1);
        m_Render.material = Manager_Asset._Instance.GetMaterByID(Manager_Game._Instance.MePlayer.GetBallSkinID(), m_ColLv - 1);

        m_bRuning = false;
        if (m_Body == null)
            m_Body = gameObject.GetComponent<Rigidbody>();
        m_Body.mass = Manager_Game._Instance.DefaultWeight + (nRealPower - 1) * Manager_Game._Instance.WeightValue;
        Debug.Log("Manager_Game._Instance.DefaultWeight ===== " + Manager_Game._Instance.DefaultWeight);
        m_Body.drag = Manager_Game._Instance.fDragValue;

        // Reading NumLock creates the label here if this ball never had one.
        NumLock.ShowNum_Ball(nPower, "Num_Ball");
        NumLock.SetAct(true);

        gameObject.name = m_nPowerValue.ToString();
        SetAct(true);
        // The lock height is stored now, but the ball is placed at y 0.5. FixedUpdate only applies
        // fLockY once the ball is running.
        fLockY = m_fScaleValue;
        Vector3 vTemp = transform.position;
        vTemp.y = 0.5f;
        transform.position = vTemp;
        transform.localScale = Vector3.one * m_fScaleValue;

        m_vRecordPos = transform.localPosition;
        m_vRecordVelocity = Vector3.zero;
    }

    /// <summary>
    /// Normal reloads the skin material for the current level and stops there; with no skin data it
    /// keeps the current material. Bomb and Random take material index 0 or 1 of the "Special" set
    /// and scale 0.7. They also lose the ring effect and the number, and get a bounce passed to
    /// ScaleToObj. Flash only swaps its flash effect and keeps the material and label. Mass is
    /// never changed here.
    /// </summary>
    public void ChangeBallType(Type_Ball balltype)
    {
        m_BallType = balltype;

        int nID = m_ColLv;
        string strPicName = "Special";
        switch (m_BallType)
        {
            case Type_Ball.Type_Normal:
                Data_Skin tempSkin = Manager_Game._Instance.MePlayer.GetBallSkinData();
                if (tempSkin == null)
                {
                    return;
                }
                strPicName = tempSkin.PicName;
                m_Render.material = Manager_Asset._Instance.GetMaterByID(tempSkin.ID, nID - 1);
                return;
            case Type_Ball.Type_Bomb:
                nID = 1;
                m_fScaleValue = 0.7f;
                break;
            case Type_Ball.Type_Random:
                nID = 2;
                m_fScaleValue = 0.7f;
                if (m_RandomEffect != null)
                {
                    Manager_BackUP._Instance.CollectEffect(m_RandomEffect.MeType, m_RandomEffect);
                }
                // Any earlier Random effect goes back to the pool first, so repeated calls keep
                // only one attached.
                m_RandomEffect = Manager_BackUP._Instance.GetEffectObj(Type_Obj.Type_Random);
                m_RandomEffect.transform.SetParent(transform);
                m_RandomEffect.transform.localScale = Vector3.one * 0.15f;

                m_RandomEffect.gameObject.SetActive(true);
                break;
            case Type_Ball.Type_Flash:
                if (m_EffectTrans)
                {
                    Manager_BackUP._Instance.CollectEffect(Type_Obj.Type_Flash, m_EffectTrans);
                }
                Vector3 vTempAngle = new Vector3(-90, 0, 0);
                // The new flash effect is placed on this transform at scale 2, rotated -90 on x.
                m_EffectTrans = Manager_Game._Instance.PlayEffect(Type_Obj.Type_Flash, transform, Vector3.zero, Vector3.one * 2, vTempAngle);
                return;
        }

        if (m_RingEffct != null)
        {
            Manager_BackUP._Instance.CollectEffect(m_RingEffct.MeType, m_RingEffct);
        }
        m_RingEffct = null;

        // Running tweens on this object are stopped first, so they cannot overwrite the scale set
        // next.
        iTween.Stop(gameObject);
        transform.localScale = Vector3.one * m_fScaleValue;
        Const_Data.ScaleToObj(gameObject, Vector3.one * 0.2f, 0.5f, iTween.EaseType.easeOutBounce);

        NumLock.ClearNum();
        m_Render.material = Manager_Asset._Instance.GetMaterByName(strPicName, nID - 1);
    }

    public bool CheckBallType(Type_Ball _Ball)
    {
        return m_BallType == _Ball;
    }

    public bool IsSpecialBall()
    {
        return m_BallType != Type_Ball.Type_Normal;
    }

    /// <summary>
    /// A VIP ball skin type (Skin_VIPBall) gives a ring skin through AddToRing. Any other type calls
    /// ClearRing, which also removes a Random ball's effect.
    /// </summary>
    public void ChangeMater(int id, int nSkinType)
    {
        m_Render.material = Manager_Asset._Instance.GetMaterByID(id, m_ColLv - 1);

        if(nSkinType == (int)Skin_Type.Skin_VIPBall)
        {
            AddToRing(id);
        }
        else
        {
            ClearRing();
        }
    }

    public void SetRunning(bool bRun)
    {
        m_bRuning = bRun;
    }

    /// <summary>
    /// The ball is pinned to fLockY before any force is applied. The force uses Manager_Game's Cur
    /// as the ForceMode. The normalized vDir means fForce alone sets the strength.
    /// </summary>
    public void Ball_AddForce(Vector3 vDir, float fForce)
    {
        m_bRuning = true;

        Vector3 vTemp = transform.position;
        vTemp.y = fLockY;
        transform.position = vTemp;

        m_CurState = State_Ball.State_Move;

        m_Body.AddForceAtPosition(vDir.normalized * fForce, transform.position, Manager_Game._Instance.Cur);

        // vDir turned 90° about up lies flat and perpendicular to the shot. As a torque axis, it
        // spins the ball the way it would roll along vDir; for example, shooting along +z spins it
        // about +x.
        vDir = Quaternion.AngleAxis(90, Vector3.up)* vDir;
        m_Body.AddTorque(vDir.normalized * fForce, ForceMode.Impulse);
    }

    /// <summary>
    /// The y value is zeroed unless bReal is set, so the difference of two balls' positions is a
    /// flat direction.
    /// </summary>
    public Vector3 GetPos(bool bReal = false)
    {
        Vector3 vPos = transform.localPosition;
        if (!bReal)
        {
            vPos.y = 0;
        }
        return vPos;
    }

    public bool IsState(State_Ball CompareState)
    {
        return m_CurState == CompareState;
    }

    public void SetAct(bool bAct)
    {
        gameObject.SetActive(bAct);
    }

    public Vector3 GetMoveDir()
    {
        return m_Body.velocity;
    }

    public void SetVelocity(Vector3 vPos)
    {
        m_Body.velocity = vPos;
    }

    /// <summary>
    /// Passing false makes the body kinematic. IsHaveBody then returns false, and the collision
    /// handlers ignore the ball.
    /// </summary>
    public void ActBody(bool bAct)
    {
        if (m_Body == null)
            m_Body = gameObject.GetComponent<Rigidbody>();
        m_Body.isKinematic = !bAct;
    }

    public bool IsHaveBody()
    {
        return m_Body != null && !m_Body.isKinematic;
    }
    
    /// <summary>
    /// The label is hidden only for non-bombs; reading NumLock for a bomb would create a label it
    /// never had. The type is reset to Normal last, because the label check reads BallType.
    /// </summary>
    public void CollectMe()
    {
        ClearRing();

        if(m_EffectTrans != null)
        {
            Manager_BackUP._Instance.CollectEffect(Type_Obj.Type_Flash, m_EffectTrans);
            m_EffectTrans = null;
        }       

        SetAct(false);

        if(BallType != Type_Ball.Type_Bomb)
        {
            NumLock.SetAct(false);
        }
        
        vTempPos = transform.position;
        vTempPos.y = 10000;
        transform.position = vTempPos;
        if (m_Body)
        {
            ActBody(false);
        }
        m_BallType = Type_Ball.Type_Normal;
    }

    /// <summary>
    /// Re-checks merges every physics step while two balls touch, without sound, vibration or
    /// effects. Unity calls the handler on both balls, so CombineBall and OpenRedPackge can be
    /// reached from either side of a pair.
    /// </summary>
    public void OnCollisionStay(Collision collision)
    {
        if (!IsHaveBody())
        {
            return;
        }

        string strTag = collision.gameObject.tag;
        switch (strTag)
        {
            case "Ball":
            case "Wall":
                // A bomb touching any ball or wall reports itself to Bomb_Collision and stops
                // here.
                if(m_BallType == Type_Ball.Type_Bomb)
                {
                    Manager_Game._Instance.Bomb_Collision(this);
                    return;
                }
                break;
            default:
                return;
        }

        if (collision.gameObject.tag.Equals("Ball"))
        {
            Ctr_Ball otherBall = collision.gameObject.GetComponent<Ctr_Ball>();
            if (otherBall == null || !otherBall.IsHaveBody())
            {
                return;
            }
            if(otherBall.BallType == Type_Ball.Type_Bomb)
            {
                Manager_Game._Instance.Bomb_Collision(otherBall);
                return;
            }

            // A Random ball copies the other ball's power, so the equality check right after it
            // always passes and a merge follows.
            if (m_BallType == Type_Ball.Type_Random)
            {
                m_nPowerValue = otherBall.PowerNum;
            }
            if (PowerNum == otherBall.PowerNum)
            {
                OpenRedPackge();
                Manager_Game._Instance.CombineBall(this, otherBall);
            }
        }
    }

    /// <summary>
    /// Makes a bomb's trigger collider solid on its first contact with a "Ball_Touth" collider.
    /// Until then its contacts arrive as triggers, not collisions.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if(collider.gameObject.tag == "Ball_Touth")
        {
            gameObject.GetComponent<SphereCollider>().isTrigger = false;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!IsHaveBody())
        {
            return;
        }

        string strTag = collision.gameObject.tag;
        switch(strTag)
        {
            case "Ball":
            case "Wall":
                if(m_BallType == Type_Ball.Type_Bomb)
                {
                    Manager_Game._Instance.Bomb_Collision(this);
                    return;
                }
                Manater_Sound._Instance.PlaySound(Type_Sound.Sound_Hit);
                break;
            default:
                return;
        }

        if (collision.gameObject.tag.Equals("Ball"))
        {
            Manager_Vib._Instance.ClickShakeBtn();

            Ctr_Ball otherBall = collision.gameObject.GetComponent<Ctr_Ball>();
            if (otherBall == null || !otherBall.IsHaveBody())
            {
                return;
            }
            if (otherBall.BallType == Type_Ball.Type_Bomb)
            {
                Manager_Game._Instance.Bomb_Collision(otherBall);
                return;
            }

            if (m_BallType == Type_Ball.Type_Random)
            {
                m_nPowerValue = otherBall.PowerNum;
            }
            if (PowerNum == otherBall.PowerNum)
            {
                OpenRedPackge();
                Manager_Game._Instance.CombineBall(this, otherBall);
            }
            else
            {
                // The collision effect is placed at the flat midpoint between the two centres, at
                // height 1. For example, this ball at (0,0,0) and the other at (2,0,4) give
                // (1,1,2).
                Vector3 vDir = otherBall.GetPos() - GetPos();
                vDir.y = 0;

                Vector3 vCalPos = GetPos() + vDir * 0.5f;
                vCalPos.y = 1;

                if (bFirstCollison)
                {
                    bFirstCollison = false;
                    Manager_Game._Instance.PlayEffect(Type_Obj.Type_Collision, Manager_Game._Instance.Root_Ball, vCalPos, Vector3.one * 0.4f, new Vector3(-90, 0, 0), true);
                }
                else
                {
                    Manater_Sound._Instance.PlaySound(Type_Sound.Sound_Hit);
                }
            }
        }
    }

    public void AddUpForce()
    {
        m_Body.AddForce(Vector3.up * Manager_Game._Instance.UPForce, Manager_Game._Instance.Cur);
    }

    Vector3 m_vRecordPos = Vector3.zero;
    public Vector3 GetRecordPos()
    {
        return m_vRecordPos;
    }

    Vector3 m_vRecordVelocity = Vector3.zero;
    public Vector3 GetRecordVelocity()
    {
        return m_vRecordVelocity;
    }

    /// <summary>
    /// Each equal-power contact handled here decrements Manager_Game.OpenPackage by 1. At zero or
    /// below, it opens UI_OpenPacke and calls ReflanshPackageNum.
    /// </summary>
    private void OpenRedPackge()
    {
        Manager_Game._Instance.OpenPackage -= 1;
        if(Manager_Game._Instance.OpenPackage <= 0)
        {
            Debug.Log("展示红包UI");
            UI_OpenPacke._Instance.OpenUI();
            Manager_Game._Instance.ReflanshPackageNum();
        }
    }

    /// <summary>
    /// While running, the height is forced back to fLockY every physics step. The recorded position
    /// and velocity keep their last running values once m_bRuning is false.
    /// </summary>
    void FixedUpdate()
    {
        if (!m_bRuning)
        {
            return;
        }

        //锁Y轴
        Vector3 vTemp = transform.position;
        vTemp.y = fLockY;
        transform.position = vTemp;

        m_vRecordPos = transform.localPosition;
        m_vRecordVelocity = m_Body.velocity;
    }
}
