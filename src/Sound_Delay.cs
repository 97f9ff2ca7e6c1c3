/*
 * One pooled sound: PlaySound starts its AudioSource, and once fDealyTime seconds have passed,
 * Update hands the object back to Manater_Sound under MeType. The object stays active while it
 * waits in the pool.
 */
using UnityEngine;

public class Sound_Delay : MonoBehaviour
{
    public Type_Sound MeType = Type_Sound.Max;
    public float fDealyTime;
    private AudioSource _Audio;
    bool bStart;
    float fTime;
    private void Init()
    {
        if (_Audio != null) { return; }
        _Audio = transform.GetComponent<AudioSource>();
    }
    public void PlaySound()
    {
        Init();
        _Audio.Play();
        fTime = Time.time;
        bStart = true;
    }
    private void Update()
    {
        if (!bStart) { return; }
        if (Time.time - fTime > fDealyTime)
        {
            bStart = false;
            Manater_Sound._Instance.CollctSound(MeType, this);
        }
    }
}
