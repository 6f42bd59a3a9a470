/*
 * Makes a unit wander among waypoints in a loop: it waits a random time, walks straight to a
 * randomly chosen different waypoint while wobbling about Z, then waits again. Update drives this
 * as a two-state machine using scrTimeKeeper's delta time. ResetPosition teleports the unit to a
 * random waypoint on Start and whenever Activate turns it back on. Waypoint choice skips the
 * current waypoint and any pair listed in m_InvalidWaypointConnections.
 */
using UnityEngine;
using System.Collections.Generic;

public class AsyncUnitWanderer : MonoBehaviour 
{
    public Transform m_UnitTransform = null;
    public Transform m_UnitRotationTransform = null;

    public Transform[] m_Waypoints = null;
    public float m_MinWaitTime = 1f;
    public float m_MaxWaitTime = 3f;

    public List<TransformPair> m_InvalidWaypointConnections;

    public float m_ZRotationAmount = 10f;
    public float m_ZRotationDuration = 0.5f;
    private float m_ZRotationTimeElapsed = 0f;

    public float m_MoveSpeed = 1f;
    /// <summary>
    /// Compared with a squared distance, so the unit counts as arrived within 0.05 units, the
    /// square root of 0.0025.
    /// </summary>
    private float m_MinDistance = 0.0025f;

    public UILabel m_CountLabel = null;

    public enum AsyncUnitState
    {
        Waiting,
        Walking,
    }

    /// <summary>
    /// Index of the waypoint last chosen, or -1 before any pick. The next random pick avoids it.
    /// </summary>
    private int m_CurrentTransformIndex = -1;
    private Transform m_CurrentTargetTransform = null;
    public AsyncUnitState m_State;

    private float m_TimeToWaitFor = -1;

    void Start()
    {
        ResetPosition();
    }

    public void Activate()
    {
        // Only an inactive unit is reset, so activating one that is already active does not
        // teleport it.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            ResetPosition();
        }
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    private void ResetPosition()
    {
        // Passing -1 avoids no index and gives a null from-transform for the connection check.
        m_CurrentTargetTransform = GetRandomTransform(-1);
        m_UnitTransform.position = m_CurrentTargetTransform.position;

        // Leaves the unit upright and waiting for a fresh random time.
        OnReachedTargetPoint();
    }

	void Update()
    {
        float timeDelta = scrTimeKeeper.Instance.f_deltaTime;

        if (m_State == AsyncUnitState.Walking)
        {
            if (m_CurrentTargetTransform == null)
            {
                OnReachedTargetPoint();
                return;
            }

            Vector3 movement = m_CurrentTargetTransform.position - m_UnitTransform.position;
            // Normalised so the speed is m_MoveSpeed units per unit of delta time, whatever the
            // distance left.
            movement.Normalize();

            Vector3 move = movement * timeDelta * m_MoveSpeed;
            m_UnitTransform.position += move;

            // The wobble timer advances only while walking and is reset on arrival.
            m_ZRotationTimeElapsed += timeDelta;
            SetZRotation();

            Vector3 diff = m_CurrentTargetTransform.position - m_UnitTransform.position;

            if (diff.sqrMagnitude <= m_MinDistance)
            {
                OnReachedTargetPoint();
            }
        }
        else if(m_State == AsyncUnitState.Waiting)
        {
            m_TimeToWaitFor -= timeDelta;

            if (m_TimeToWaitFor <= 0f)
            {
                StartMovingToNewPoint();
            }
        }


    }

    private void StartMovingToNewPoint()
    {
        m_State = AsyncUnitState.Walking;
        m_CurrentTargetTransform = GetRandomTransform();

        // The unit faces its target once, at departure.
        m_UnitTransform.LookAt(m_CurrentTargetTransform);
    }

    private void OnReachedTargetPoint()
    {
        m_CurrentTargetTransform = null;

        m_ZRotationTimeElapsed = 0f;
        SetZRotation();

        m_TimeToWaitFor = Random.Range(m_MinWaitTime, m_MaxWaitTime);
        m_State = AsyncUnitState.Waiting;
    }

    public void SetAlpha(float a_Alpha)
    {
        m_CountLabel.alpha = a_Alpha;
    }

    public void SetCountLabel(int a_Count)
    {
        SetCountLabel(a_Count.ToString());
    }

    public void SetCountLabel(string a_Count)
    {
        m_CountLabel.text = a_Count;
    }

    /// <summary>
    /// The phase is shifted by a quarter period so elapsed 0 gives 0 degrees. With duration 0.5 and
    /// amount 10, elapsed 0.125 gives t of 1, so -10 degrees. Elapsed 0.375 gives t of 0, so +10
    /// degrees. With zero duration, t stays 0.5 and the angle stays 0.
    /// </summary>
    private void SetZRotation()
    {
        float timeElapsed = m_ZRotationTimeElapsed;

        if (m_ZRotationDuration != 0)
        {
            timeElapsed += m_ZRotationDuration / 4;

            while (timeElapsed > m_ZRotationDuration)
            {
                timeElapsed -= m_ZRotationDuration;
            }
        }

        float t = 0.25f;

        if (m_ZRotationDuration != 0)
        {
            t = timeElapsed / m_ZRotationDuration;
        }

        float pong = Mathf.PingPong(t, 0.5f);
        t = pong * 2;

        Vector3 rotation = m_UnitRotationTransform.eulerAngles;
        rotation.z = Mathf.Lerp(m_ZRotationAmount, -m_ZRotationAmount, t);
        m_UnitRotationTransform.eulerAngles = rotation;
    }

    private Transform GetRandomTransform()
    {
        return GetRandomTransform(m_CurrentTransformIndex);
    }

    /// <summary>
    /// Collects every non-null waypoint other than a_AvoidIndex whose connection from the avoided
    /// waypoint is not listed in either order, then picks one at random and records its index.
    /// </summary>
    private Transform GetRandomTransform(int a_AvoidIndex)
    {
        List<int> indexes = new List<int>();

        for (int i = 0; i < m_Waypoints.Length; i++)
        {
            if (i != a_AvoidIndex && m_Waypoints[i] != null)
            {
                bool canAdd = true;

                Transform fromTransform = null;
                if (a_AvoidIndex >= 0 && a_AvoidIndex < m_Waypoints.Length)
                {
                    fromTransform = m_Waypoints[a_AvoidIndex];
                }
                
                Transform toTransform = m_Waypoints[i];

                foreach (TransformPair pair in m_InvalidWaypointConnections)
                {
                    if ((pair.m_Transform1 == fromTransform && pair.m_Transform2 == toTransform) ||
                        (pair.m_Transform2 == fromTransform && pair.m_Transform1 == toTransform))
                    {
                        canAdd = false;
                        break;
                    }
                }

                if (canAdd)
                {
                    indexes.Add(i);
                }
            }
        }

        if (indexes.Count == 0)
        {
            Debug.LogWarning("No transforms available!");
            // Falls back to this component's own transform when no waypoint qualifies.
            return transform;
        }

        // The integer overload excludes the upper bound, so the result is a valid position in
        // indexes.
        int transformIndex = Random.Range(0, indexes.Count);
        transformIndex = Mathf.Clamp(transformIndex, 0, indexes.Count);
        m_CurrentTransformIndex = indexes[transformIndex];

        return m_Waypoints[indexes[transformIndex]];
    }
}
