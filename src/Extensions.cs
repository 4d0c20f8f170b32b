/*
 * Shorthand extension methods for GameObject and Transform, each returning GetComponent for one
 * UI, rendering, animation or audio type. Two small helpers replace a character in a string and
 * set an Image's alpha. A missing component comes back as whatever GetComponent returns for it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

static class Extensions
{
    //GameObject EXTENSIONS
    public static Text Text(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<Text>();
    }

    public static Image Image(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<Image>();
    }

    public static Animator Animator(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<Animator>();
    }

    public static TextMesh TextMesh(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<TextMesh>();
    }

    public static SpriteRenderer SpriteRenderer(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<SpriteRenderer>();
    }

    public static Toggle Toggle(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<Toggle>();
    }

    public static Button Button(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<Button>();
    }

    public static Scrollbar Scrollbar(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<Scrollbar>();
    }

    public static Slider Slider(this GameObject thisGameObject)
    {
        return thisGameObject.GetComponent<Slider>();
    }

    public static AudioSource AudioSource(this GameObject thisGameObject)
    {
        // Only this GameObject overload catches exceptions and returns null; the Transform version
        // below lets them through.
        try
        {
            return thisGameObject.GetComponent<AudioSource>();
        }
        catch {
            return null;
        }
    }

    //TRANSFORM EXTENSIONS
    public static Text Text(this Transform thisTransform)
    {
        return thisTransform.GetComponent<Text>();
    }

    public static Image Image(this Transform thisTransform)
    {
        return thisTransform.GetComponent<Image>();
    }

    public static Animator Animator(this Transform thisTransform)
    {
        return thisTransform.GetComponent<Animator>();
    }

    public static TextMesh TextMesh(this Transform thisTransform)
    {
        return thisTransform.GetComponent<TextMesh>();
    }

    public static SpriteRenderer SpriteRenderer(this Transform thisTransform)
    {
        return thisTransform.GetComponent<SpriteRenderer>();
    }

    public static Toggle Toggle(this Transform thisTransform)
    {
        return thisTransform.GetComponent<Toggle>();
    }

    public static Button Button(this Transform thisTransform)
    {
        return thisTransform.GetComponent<Button>();
    }

    public static Scrollbar Scrollbar(this Transform thisTransform)
    {
        return thisTransform.GetComponent<Scrollbar>();
    }

    public static Slider Slider(this Transform thisTransform)
    {
        return thisTransform.GetComponent<Slider>();
    }

    public static AudioSource AudioSource(this Transform thisTransform)
    {
        return thisTransform.GetComponent<AudioSource>();
    }


    public static string ReplaceAt(this string input, int index, char newChar)
    {
        if (input == null)
        {
            // A null string fails here, naming the parameter, before any builder is made.
            throw new ArgumentNullException("input");
        }
        // Strings are immutable, so the character is swapped in a StringBuilder copy:
        // "cat".ReplaceAt(0, 'b') gives "bat", and an index outside the string throws.
        var chars = new System.Text.StringBuilder(input);
        chars[index] = newChar;
        return chars.ToString();
    }


    public static void SetAlpha(this UnityEngine.UI.Image image, float value)
   {
       // Color is a struct returned by value, so it is copied, changed and assigned back; editing
       // image.color.a directly would not compile.
       Color tempColor = image.color;
       tempColor.a = value;
       image.color = tempColor;
   }
}
