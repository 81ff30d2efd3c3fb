/*
 * Draws the digits of a Text as a row of sprites inside a grid layout. Start makes a template
 * GameObject with a SpriteRenderer, sizes the grid cells to the font size and builds the sprites.
 * Rebuild clones the template once per character, gives each clone the matching sprite and parents
 * it here. Update destroys every child and rebuilds whenever the text changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class SpriteSystem : MonoBehaviour
{
    public Sprite[] numbers;

    public Text text;
    public GridLayoutGroup grid;
    
    char[] textToChar;
    Sprite[] charToSprite;

    GameObject imageTemp;
    // Use this for initialization
    void Start()
    {
        imageTemp = new GameObject();
        imageTemp.AddComponent<SpriteRenderer>();

        // Square cells sized to the font size, so a 40-point font gives 40 by 40 cells.
        grid.cellSize = new Vector2(text.fontSize, text.fontSize);
        lastText = text.text;
        Rebuild();
    }

    void CharToSprite(char[] characters)
    {
        foreach(char ch in characters)
        {
            int digit = CharToInt(ch);
            GameObject imageTempClone = Instantiate(imageTemp) as GameObject;
            // numbers is indexed by digit value, so text containing '9' needs at least ten
            // sprites.
            imageTempClone.GetComponent<SpriteRenderer>().sprite = numbers[digit];
            imageTempClone.transform.localScale = new Vector3(text.fontSize, text.fontSize, 1);
            imageTempClone.transform.SetParent(transform);
            
        }
    }

    int CharToInt(char character)
    {
        switch(character)
        {
            case '0':
                  return 0;
                 
            case '1':
                  return 1;
                 
            case '2':
                  return 2;
                 
            case '3':
                  return 3;
                  
            case '4':
                  return 4;
                 
            case '5':
                  return 5;
                 
            case '6':
                  return 6;
                  
            case '7':
                  return 7;
                 
            case '8':
                  return 8;
                 
            case '9':
                  return 9;

            // Any character that is not a digit, such as ',' or '-', is drawn as the 0 sprite;
            // "1,5" shows 1, 0, 5.
            default:
                  return 0;
        }
    }

    void DestroyImages(Transform parent)
    {
        foreach(Transform image in parent.transform)
        {
            // Destroy defers removal to the end of the frame, so destroying children while
            // iterating over them does not skip any.
            Destroy(image.gameObject);
        }
    }

    void Rebuild()
    {
        textToChar = text.text.ToCharArray();
        CharToSprite(textToChar);
        lastText = text.text;
    }
    string lastText;
    // Update is called once per frame
    void Update()
    {
        // Rebuilds only when the text changes; Rebuild records the new text in lastText.
        if(lastText != text.text)
        {
            DestroyImages(transform);
            Rebuild();
        }
    }
}
