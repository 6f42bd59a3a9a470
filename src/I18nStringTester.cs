/*
 * Component that destroys its own game object as soon as Awake runs, before any other code in it
 * can act.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class I18nStringTester : MonoBehaviour
{
    public UILabel m_Label;

    private List<char> m_CharsNotPrintable;

    void Awake()
    {
        Destroy(gameObject);
        return;
    }
}
