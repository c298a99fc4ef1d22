using UnityEngine;

/// <summary>
/// 特效: an effect loaded from Effects/, which plays for its duration, then answers its callback and
/// goes away.
/// </summary>
public class Effect : MonoBehaviour
{
    public delegate void OnCreate(Effect effect);

    public float m_fDuration = 2f;

    private Callback m_pfunCallback;
    private float m_fTime;

    public static void Create(string path, OnCreate callback)
    {
        ResourceSystem.Load("Effects/" + path, delegate(Object asset)
        {
            GameObject go = asset == null ? null : Instantiate(asset) as GameObject;
            callback(go == null ? null : go.GetComponent<Effect>());
        });
    }

    public void SetCallback(Callback callback)
    {
        m_pfunCallback = callback;
    }

    void Update()
    {
        m_fTime += Time.deltaTime;
        if (m_fTime < m_fDuration)
            return;
        if (m_pfunCallback != null)
            m_pfunCallback();
        Destroy(gameObject);
    }
}
