/*
 * Update counts m_NextTime down and, while emit is on, spawns a star each time it reaches zero.
 * Each tracked star moves in a straight line from its start by m_Move over m_FlyTime, and is
 * destroyed when the time is up. Stars leave m_Stars when their time ends, when they are tapped,
 * or when they are found destroyed. A tapped star with a Tap clip leaves the list at once but
 * lives until the clip ends, so Update no longer moves it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shooting stars of the title screen: while emit is on, a copy of m_StarPrefab crosses the sky
/// every m_Interval seconds. A tapped star (StarTap, sent by its SimpleTapObject) bursts: it plays
/// its "Tap" clip, when it has one, and disappears.
/// </summary>
public class ShootingStarManager : MonoBehaviour
{
    public GameObject m_StarPrefab;
    public bool emit = true;
    public float m_Interval = 3f;
    public float m_FlyTime = 1.5f;
    public Vector3 m_StartArea = new Vector3(400f, 100f, 0f);
    public Vector3 m_Move = new Vector3(-300f, -150f, 0f);

    class Star
    {
        public GameObject obj;
        public Vector3 from;
        public float time;
    }

    List<Star> m_Stars = new List<Star>();
    float m_NextTime;

    void Update()
    {
        // Keeps falling while emit is off, so the first star after emit comes back on appears at
        // once. It also starts at 0, so a star appears on the first frame.
        m_NextTime -= Time.deltaTime;
        if (emit && m_NextTime <= 0f && m_StarPrefab != null)
        {
            m_NextTime = m_Interval;
            Spawn();
        }
        // Walks backwards so that removing a star does not shift the ones still to visit.
        for (int i = m_Stars.Count - 1; i >= 0; i--)
        {
            Star star = m_Stars[i];
            star.time += Time.deltaTime;
            if (star.obj == null || star.time >= m_FlyTime)
            {
                RemoveAt(i);
                continue;
            }
            // Halfway through (0.75 s of 1.5 s), a star is at from + (-150, -75, 0).
            star.obj.transform.localPosition = star.from + m_Move * (star.time / m_FlyTime);
        }
    }

    void Spawn()
    {
        GameObject obj = (GameObject)Instantiate(m_StarPrefab);
        obj.transform.parent = transform;
        // The start is anywhere within ±m_StartArea on x and y, e.g. x from -400 to 400.
        Vector3 from = new Vector3(Random.Range(-m_StartArea.x, m_StartArea.x), Random.Range(-m_StartArea.y, m_StartArea.y), 0f);
        obj.transform.localPosition = from;
        obj.SetActive(true);
        SimpleTapObject tap = obj.GetComponent<SimpleTapObject>();
        if (tap != null)
        {
            // Points the star's tap at the StarTap method on this manager's object.
            tap.targetObject = gameObject;
            tap.touchStart = "StarTap";
        }
        m_Stars.Add(new Star { obj = obj, from = from });
    }

    void RemoveAt(int index)
    {
        if (m_Stars[index].obj != null)
        {
            Destroy(m_Stars[index].obj);
        }
        m_Stars.RemoveAt(index);
    }

    public void StarTap(GameObject obj)
    {
        // A star that is unknown or already removed is ignored.
        int index = m_Stars.FindIndex(s => s.obj == obj);
        if (index < 0)
        {
            return;
        }
        Animation anim = obj.GetComponent<Animation>();
        if (anim != null && anim["Tap"] != null)
        {
            anim.Play("Tap");
            m_Stars.RemoveAt(index);
            Destroy(obj, anim["Tap"].length);
        }
        else
        {
            RemoveAt(index);
        }
    }

    public void AllStarTap()
    {
        // Iterates over a copy because StarTap removes stars from m_Stars.
        foreach (Star star in m_Stars.ToArray())
        {
            if (star.obj != null)
            {
                StarTap(star.obj);
            }
        }
    }
}
