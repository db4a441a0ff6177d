/*
 * Category tab of the unit menu. A click slides the shared selector to this tab's x position over
 * 0.35 s, opens the unit menu for this tab and hides the tower menu. The Prepara methods give each
 * child button's alpha and position tweens staggered delays.
 */
using UnityEngine;

namespace zaltanix.osiris.gameplay
{
    public class BotonCategoriaUnidad : MonoBehaviour
    {
        public GameObject selector;
        public GameObject[] botones;
        public float totalAnimacion = 0.15f;

        public void OnClick()
        {
            iTween.MoveTo(selector, iTween.Hash("x", transform.position.x, "time", 0.35f, "easetype", iTween.EaseType.easeInOutBack));
            MenuUnidades._instance.AbreMenu(this);
            TorreUIManager._instance.OcultarMenuTorre();
        }

        public void PreparaAnimacionCerrarse()
        {
            // The step is 0.15 s divided by the button count. With three buttons and
            // totalAnimacion at 0.15, the closing delays are 0.15, 0.10 and 0.05, so the last
            // button leaves first, while opening counts up as 0, 0.05 and 0.10.
            float retraso = 0.15f / botones.Length;
            int i = 0;
            foreach (GameObject cadaBoton in botones)
            {
                TweenAlpha tAlpha = cadaBoton.GetComponent<TweenAlpha>();
                TweenPosition tPos = cadaBoton.GetComponent<TweenPosition>();

                tAlpha.delay = totalAnimacion - retraso * i;
                tPos.delay = totalAnimacion - retraso * i;
                i++;
            }
        }

        public void PreparaAnimacionAbrirse()
        {
            float retraso = 0.15f / botones.Length;
            int i = 0;
            foreach (GameObject cadaBoton in botones)
            {
                TweenAlpha tAlpha = cadaBoton.GetComponent<TweenAlpha>();
                TweenPosition tPos = cadaBoton.GetComponent<TweenPosition>();

                tAlpha.delay = retraso * i;
                tPos.delay = retraso * i;
                i++;
            }
        }
    }
}
