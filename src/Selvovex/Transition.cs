/*
 * Plays a screen transition built from a pool of mist objects, all cloned from one reference
 * object. Enter lays the mists on a jittered grid over a 1280 by 720 area, pops them in one by one
 * in random order and raises EnterCompleted once they cover the screen. Leave pushes every mist
 * outward from the centre, then hides them all and raises LeaveCompleted. Each call stops any
 * running coroutine first, so a newer call cancels an older one, and the older one's event never
 * fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Selvovex
{
    /// <summary>
    /// The class is responsible for screen to screen transition.
    /// </summary>
    public class Transition : MonoBehaviour
    {
        public event System.Action EnterCompleted = null;

        public event System.Action LeaveCompleted = null;

        [SerializeField]
        private GameObject singleMistReference = null;

        private List<GameObject> mistObjects = null;

        public const float ScreenWidth = 1280.0f;
        public const float ScreenHeight = 720.0f;
        /// <summary>
        /// With 20 mists and 5 per row the grid has 4 rows. If NumOfMists were not a multiple of
        /// this value, the mists past the last full row would not be placed or activated by Enter.
        /// </summary>
        public const int MaxMistsPerRow = 5;
        public const int NumOfMists = 20;

        private void Awake()
        {
            this.mistObjects = new List<GameObject>();

            for (int i = 0; i < NumOfMists; i++)
            {
                int index = this.mistObjects.Count;

                GameObject go = Instantiate(singleMistReference, this.transform);

                // Each clone gets its pool index in place of the marker; for example, a reference
                // named "Mist(Reference)" yields "Mist[0]" to "Mist[19]".
                go.name = singleMistReference.name.Replace("(Reference)", string.Format("[{0}]", index));

                this.mistObjects.Add(go);
            }
        }

        public void Enter()
        {
            StopAllCoroutines();
            
            StartCoroutine(DoEnter());
        }

        private IEnumerator DoEnter()
        {
            int numOfMistsPerRow = Transition.MaxMistsPerRow;
            // Integer division already floors the result: 20 / 5 = 4 rows.
            int numOfMistsPerCol = Mathf.FloorToInt(Transition.NumOfMists / numOfMistsPerRow);
            Bounds screenBounds = new Bounds(Vector3.zero, new Vector3(Transition.ScreenWidth, Transition.ScreenHeight));

            int index = 0;
            // Rows are filled from the top, where y is largest, down to the bottom, so index 0
            // lands top-left.
            for (int i = numOfMistsPerCol - 1; i >= 0; i--)
            {
                for (int j = 0; j < numOfMistsPerRow; j++)
                {
                    // Each cell is 1280 / 5 = 256 wide and 720 / 4 = 180 high.
                    Vector2 spacing = new Vector2(screenBounds.size.x / numOfMistsPerRow, screenBounds.size.y / numOfMistsPerCol);
                    Vector2 randomOffset = new Vector2(Random.Range(-64.0f, 64.0f), Random.Range(-64.0f, 64.0f));
                    
                    // The position is the cell centre plus jitter: for j = 0 and i = 3 that is
                    // (-640 + 128, -360 + 90 + 540) = (-512, 270), before an offset of up to 64 on
                    // each axis. The clone must have a RectTransform.
                    GameObject go = this.mistObjects[index];

                    (go.transform as RectTransform).anchoredPosition = new Vector2(screenBounds.min.x + spacing.x / 2 + spacing.x * j, screenBounds.min.y + spacing.y / 2 + spacing.y * i) + randomOffset;
                    go.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, Random.Range(-45.0f, 45.0f));
                    // Each mist starts at scale zero, so the pop-in tween grows it from nothing.
                    go.transform.localScale = Vector3.zero;

                    go.SetActive(true);

                    index++;
                }
            }

            {
                // Stops tweens left over from an earlier Enter or Leave, then waits one frame
                // before starting new ones.
                this.mistObjects.ForEach((go) => iTween.Stop(go));

                yield return null;

                System.Random rng = new System.Random();

                // Sorting the indices by random keys gives a random permutation of every index;
                // Take keeps the full count.
                List<int> orders = Enumerable.Range(0, this.mistObjects.Count).OrderBy(x => rng.Next()).Take(this.mistObjects.Count).ToList();

                int length = orders.Count;

                float totalTime = 0.5f;
                // A total of 0.5 s spread over 20 mists gives a 0.025 s stagger. Each mist has its
                // own 0.25 s tween, so the last one starts 0.475 s after the first.
                float interval = totalTime / length;

                for (int i = 0; i < length; i++)
                {
                    int index2 = orders[i];

                    iTween.ScaleTo(this.mistObjects[index2], iTween.Hash("scale", Vector3.one, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
                    
                    yield return new WaitForSeconds(interval);
                }
            }
            
            // This pause after the last start lets the final pop-ins settle before listeners swap
            // scenes behind the mist.
            yield return new WaitForSeconds(0.2f);

            if (this.EnterCompleted != null)
                this.EnterCompleted.Invoke();
        }

        public void Leave()
        {
            StopAllCoroutines();

            StartCoroutine(DoLeave());
        }

        private IEnumerator DoLeave()
        {
            this.mistObjects.ForEach((go) => iTween.Stop(go));

            yield return null;

            int length = this.mistObjects.Count;

            for (int i = 0; i < length; i++)
            {
                int index3 = i;

                // The direction runs from the transition's local origin to the mist, so the mists
                // fly out radially; each ends 1280 units from the centre, beyond the 1280 by 720
                // area.
                Vector3 direction = this.mistObjects[index3].transform.localPosition.normalized;

                iTween.MoveTo(this.mistObjects[index3], iTween.Hash("position", direction * Transition.ScreenWidth, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutQuad));
            }

            // Matches the 1 s move, so the mists are hidden only after they have left the screen.
            yield return new WaitForSeconds(1.0f);
            
            // The mists stay inactive until the next Enter reactivates them.
            this.mistObjects.ForEach((m) => { m.SetActive(false); });

            if (this.LeaveCompleted != null)
                this.LeaveCompleted.Invoke();
        }
    }
}
