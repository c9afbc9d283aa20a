// Stands in for bl_HUDText, the floating HUD text asset: a text floats over its transform for its
// time and is then dropped. Each new text is printed.
using System.Collections.Generic;
using UnityEngine;

public enum bl_Guidance { LeftDown }

public class bl_HUDText : MonoBehaviour
{
    class FloatingText
    {
        public Transform target;
        public float timeLeft;
    }

    readonly List<FloatingText> texts = new List<FloatingText>();

    public void NewText(string text, Transform trans, Color color, int size, float speed, float yAcceleration, float time, bl_Guidance guidance)
    {
        texts.Add(new FloatingText { target = trans, timeLeft = time });
        Debug.Log("HUD text \"" + text + "\" over " + trans.name + ", " + color + ", size " + size);
    }

    public void RemoveTextOnThisTransform(Transform trans)
    {
        texts.RemoveAll(t => t.target == trans);
    }

    void Update()
    {
        texts.ForEach(t => t.timeLeft -= Time.deltaTime);
        texts.RemoveAll(t => t.timeLeft <= 0);
    }
}
