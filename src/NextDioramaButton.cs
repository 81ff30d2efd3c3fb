/*
 * When pressed, passes nextDiorama to awardCamera.NewDiorama.
 */
using UnityEngine;

public class NextDioramaButton : MonoBehaviour {
    public AwardCamera awardCamera;
    public bool nextDiorama = true;

    public void DioramaPressed()
    {
        awardCamera.NewDiorama(nextDiorama);
    }
}
