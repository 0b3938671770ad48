/*
 * Drives the price board and the reaction label in BurgerMaker. UpdateBoard rewrites the board
 * text as a running sum of ingredient prices taken from IngredientDatabase. ShowInspirationLabel
 * picks a sprite by success level and wipes it in with a fill tween that carries particles across.
 * It then holds the sprite, fades it out and sometimes plays a matching sound. Start must run
 * before either call, since it finds the Text and AudioSource and builds the shared fill tween
 * config.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Lanvano.BurgerMaker
{
    /// <summary>
    /// Manages pricing and inspiration labels in burger gameplay.
    /// </summary>
    public class BurgerBoard : MonoBehaviour
    {
        private const string separator = " ";

        public Sprite[] inspirationSprites;
        public AudioClip[] inspirationSounds;

        public Image inspirationLabel;

        public ParticleSystem particles;
        public Transform particleStartPos;
        public Transform particleEndPos;

        private AudioSource audioSource;
        private Text text;
        private GoTweenConfig tweenConfig;

        void Start()
        {
            this.audioSource = GetComponent<AudioSource>();
            this.text = GetComponentInChildren<Text>();
            
            //Fix layout position for different screen aspect ratios
            float screenAspectRatio = ((float)Screen.width / (float)Screen.height);

            RectTransform rectTransform = text.GetComponent<RectTransform>();
            Vector2 offsetMin = rectTransform.offsetMin;
            Vector2 offsetMax = rectTransform.offsetMax;

            // Screens wider than 4:3 (about 1.333) get the larger insets. For example, 16:9 (1.78)
            // gets 96/-240, while a 4:3 screen gets 85/-225.
            if(screenAspectRatio > 1.34)
            {
                offsetMin.x = 96f;
                offsetMax.x = -240f;
            }
            else
            {
                offsetMin.x = 85f;
                offsetMax.x = -225f;
            }

            rectTransform.offsetMax = offsetMax;
            rectTransform.offsetMin = offsetMin;

            ResetBoard();

            tweenConfig = new GoTweenConfig(); 
            tweenConfig.floatProp("fillAmount", 1);
            tweenConfig.setEaseType(GoEaseType.SineOut);

            // The fill tween's callbacks move the particles from particleStartPos to
            // particleEndPos in step with fillAmount, going from 0 to 1, and stop them when the
            // wipe ends.
            tweenConfig.onBegin( x => 
            { 
                particles.transform.position= particleStartPos.position;
                particles.Play();    
            });
            
            tweenConfig.onUpdate( x =>
            {
                particles.transform.position = Vector3.Lerp(particleStartPos.position, particleEndPos.position, inspirationLabel.fillAmount);
            });
            
            tweenConfig.onIterationEnd( x => { particles.Stop(); });
        }
        
        public void UpdateBoard(Ingredient[] ingredients)
        {
            text.text = string.Empty;
            IngredientDatabase ingredientDB = IngredientDatabase.Instance;
    
            int totalPrice = 0;
            // A trailing bun is dropped only when there are at least two ingredients, so a lone
            // bun is still priced.
            bool containsBun = ingredients.Length > 1 && BurgerUtils.IsBun(ingredients[ingredients.Length - 1]);

            // Bun doesnt carry any value, no point showing.
            int len = containsBun ? ingredients.Length - 1 : ingredients.Length;
            for (var i = 0; i < len; i++)
            {
                int individualPrice = ingredientDB.GetPriceForIngredient(ingredients[i]);
                totalPrice += individualPrice;

                // Trace for prices 5, 3 and 2. The first pass writes "5 ", the second appends "+ 3
                // =\n= 8 ", and the third appends "+ 2 =\n= 10 ", so each line ends in the running
                // total.
                if (i == 0)
                {
                    text.text += individualPrice.ToString() + separator;
                }
                else
                {
                    text.text += string.Format("+{0}{1}{2}=\n={3}{4}{5}", separator, individualPrice, separator, separator, totalPrice, separator);
                }
            } 
        }

        /// <summary>
        /// Appropriate to pass satisfaction level of 0,1,2 or 3
        /// </summary>
        /// <param name="successLevel">Success level.</param>
        public void ShowInspirationLabel(int successLevel)
        {
            ResetLabel();

            //Fix argument
            if(successLevel > inspirationSprites.Length -1)
            {
                successLevel = inspirationSprites.Length -1 ;        
            }
        
            StartCoroutine(ShowLabel(inspirationSprites[successLevel]));

            //Determine which sounds to play.
            int numOfSoundsPerLabel = inspirationSounds.Length/inspirationSprites.Length;
            int minInclusive = successLevel*numOfSoundsPerLabel;
            int maxExclusive = minInclusive + numOfSoundsPerLabel;
            PlaySound(Random.Range(minInclusive, maxExclusive));
        }
        
        private IEnumerator ShowLabel(Sprite label)
        {
            inspirationLabel.sprite = label;
            inspirationLabel.enabled = true;

            inspirationLabel.fillAmount = 0;
            Go.to(inspirationLabel, 0.5f, tweenConfig);
            
            // The label stays fully visible until 2.5 s after the 0.5 s fill starts. It then fades
            // to alpha 0 over 0.5 s and is reset, which restores alpha 1 for the next showing.
            float activeDuration = 2.5f;
            yield return new WaitForSeconds(activeDuration);

            Color endColor = inspirationLabel.color;
            endColor.a = 0;
            Go.to(inspirationLabel, 0.5f,new GoTweenConfig().colorProp("color", endColor)
                                                            .setEaseType(GoEaseType.Linear)
                                                            .onComplete(x => { ResetLabel(); }));
        }

        private void PlaySound(int clipIndex)
        {
            if (audioSource == null)
            {
                return;
            }

            // Only one of the three Range(0,3) results passes, so a sound plays about a third of
            // the time.
            int randIndex = Random.Range(0, 3);
            if (randIndex != 1)
            {
                return;
            }

            audioSource.PlayOneShot(inspirationSounds[clipIndex]);
        }
        
        private void ResetLabel()
        {
            // Stops a pending fade coroutine and the label's fill and fade tweens so a new label is
            // not hidden by the previous one.
            StopAllCoroutines();
            Go.killAllTweensWithTarget(inspirationLabel);
            inspirationLabel.enabled = false;
            
            Color color = inspirationLabel.color;
            color.a = 1.0f;
            inspirationLabel.color = color;
        }

        public void ResetBoard()
        {
            text.text = string.Empty;
            ResetLabel();
        }
    }
}
