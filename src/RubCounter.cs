/*
 * Holds an integer rub count that starts at zero and can be read and set freely, with no checks.
 */
using UnityEngine;

public class RubCounter : MonoBehaviour
{
    private int m_rubCount = 0;
    public int rubCount
    {
        get
        {
            return m_rubCount;
        }
        set
        {
            m_rubCount = value;
        }
    }
}
