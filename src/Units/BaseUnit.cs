/*
 * Shared behaviour for moving play-field units. On start a unit gets a random push and spin and is
 * placed at startPosition. Each frame it wraps across screen edges and runs Die once a subclass
 * has set isDead. Die calls the subclass OnDeath hook, then each OnDeathActions callback, then
 * destroys the GameObject. Pause and resume events freeze the rigidbody and restore its saved
 * motion. ShowInfoPopup shows the enemy info popup the first time each unit Name is met outside
 * the tutorial, tracked in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using Events;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Units
{
    /// <summary>
    /// Base class for all Units (things that can move around on the play field)
    /// </summary>
    public abstract class BaseUnit : DestroyableScript
    {
        protected bool isFrozen = false;
        protected bool isDead = false;
        protected bool supportsWrapping = true;

        /// <summary>
        /// These are filled when movement is paused. Null means there is nothing to restore.
        /// </summary>
        protected float? previousAngularVelocity = null;
        protected Vector2? previousVelocity = null;

        public Vector3 startPosition;
        public int maxSpeed = 10;
        public float minTorque = 5f;
        public float maxTorque = 20f;

        /// <summary>
        /// Callbacks run after OnDeath and before the GameObject is destroyed, and each receives
        /// the dying unit.
        /// </summary>
        public List<Action<BaseUnit>> OnDeathActions = new List<Action<BaseUnit>>(); 

        public abstract Points PointsValue { get; }
        public abstract String Name { get; }
        public abstract bool IsEnemy { get; }
        public abstract bool IsPowerUp { get; }

        protected void Start()
        {
            HookUpPauseEvents();
            Log.Debug("Screen size: " + Camera.main.pixelWidth + "x" + Camera.main.pixelHeight);
            Log.Debug("BaseUnit created at: " + Camera.main.WorldToViewportPoint(transform.position));
            Log.Debug("Max Speed = " + maxSpeed);
            // maxSpeed is an int, so the int overload of Random.Range is used and its upper bound
            // is excluded. With maxSpeed 10 each axis gets a force between -100 and 90 in steps of
            // 10.
            float ranMoveY = UnityEngine.Random.Range(-maxSpeed, maxSpeed) * 10;
            float ranMoveX = UnityEngine.Random.Range(-maxSpeed, maxSpeed) * 10;
            Log.Debug("Adding Force: " + ranMoveY + ", " + ranMoveX);
            GetComponent<Rigidbody2D>().AddForce(new Vector2(ranMoveX, ranMoveY));
            GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(minTorque, maxTorque));

            Vector3 viewPostion = Camera.main.WorldToViewportPoint(startPosition);
            Log.Debug("Starting position WTVP:" + Camera.main.WorldToViewportPoint(startPosition));
            Log.Debug("Starting position VTWP:" + Camera.main.ViewportToWorldPoint(startPosition));
            // Converting startPosition to viewport space and back gives the same world point, so
            // the unit ends up exactly at startPosition.
            transform.position = Camera.main.ViewportToWorldPoint(viewPostion);
        }

        // Update is called once per frame
        protected void Update()
        {
            if (supportsWrapping)
            {
                ViewportWrapper.Wrap(this.transform);
            }
            if (isDead)
            {
                Die();
            }
        }

        internal void HookUpPauseEvents()
        {
            EventBus.Register(this, typeof(PauseEnemyMovementEvent), unused =>
            {
                // Pausing saves both velocities before making the body kinematic and putting it to
                // sleep, so resuming can continue the same motion.
                previousVelocity = GetComponent<Rigidbody2D>().velocity;
                previousAngularVelocity = GetComponent<Rigidbody2D>().angularVelocity;
                GetComponent<Rigidbody2D>().isKinematic = true;
                GetComponent<Rigidbody2D>().Sleep();
            });
            EventBus.Register(this, typeof(ResumeEnemyMovementEvent), unused =>
            {
                // A resume with no earlier pause does nothing. Clearing previousVelocity
                // afterwards stops a second resume from applying stale values. Both values are
                // always saved together, so the angular cast is safe whenever this check passes.
                if (previousVelocity != null)
                {
                    GetComponent<Rigidbody2D>().velocity = (Vector2) previousVelocity;
                    GetComponent<Rigidbody2D>().angularVelocity = (float) previousAngularVelocity;
                    previousVelocity = null;
                    
                    GetComponent<Rigidbody2D>().isKinematic = false;
                    GetComponent<Rigidbody2D>().WakeUp();
                }
            });
        }

        public void Die()
        {
            // If any step throws, the remaining steps are skipped and the exception is only
            // logged, so Destroy may not be reached.
            try
            {
                Log.Debug("OnDeath Starting");
                OnDeath();
                Log.Debug("OnDeath Finished");
                
                foreach (var action in OnDeathActions)
                {
                    action(this);
                }

                Log.Debug("Destroy Starting");
                Destroy(this.gameObject);
                Log.Debug("Destroy Finishing");
            }
            catch (Exception e)
            {
                Log.Debug("Exception when Dieing = " + e.Message + e.StackTrace);
            }
        }

        protected virtual void OnDeath()
        {
        }

        public void OnSpawn()
        {
            ShowInfoPopup();
        }


        protected void ShowInfoPopup()
        {
            // Returning here does not touch the stored flag, so the popup can still appear after
            // the tutorial.
            if (TutorialPopup.IsInTutorial)
            {
                return;
            }

            // The key defaults to "True", so the first call for a Name shows the popup and stores
            // "False". Every later call for that Name returns early.
            bool killed = bool.Parse(PlayerPrefs.GetString("Killed" + Name, true.ToString()));

            if (!killed)
            {
                return;
            }

            Object.FindObjectOfType<PopUpEnemyInfo>().setUnitType(this);
            Object.FindObjectOfType<PopUpEnemyInfo>().enabled = true;
            PlayerPrefs.SetString("Killed" + Name, false.ToString());
        }
    }
}
