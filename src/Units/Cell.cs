/*
 * Abstract base for cell enemies. Instead of BaseUnit's random start, a cell is placed at
 * startPosition and given a first push. After that, at random intervals it gets a random spin and
 * a thrust along its facing, and the thrust is reversed when the cell is already moving.
 */
using UnityEngine;

namespace Units
{
    public abstract class Cell : BaseEnemy
    {
        public float timeSinceLastForce = 0.0f;
        public float moveDelay = 4.0f;
        public float timeSinceLastRotate = 2.0f;


        protected void Start()
        {
            HookUpPauseEvents();
            // These values replace any set in the inspector, so cell pushes use a force of 100 and
            // spins go up to 30.
            maxSpeed = 100;
            maxTorque = 30f;
            Vector3 viewPostion = Camera.main.WorldToViewportPoint(startPosition);
            transform.position = Camera.main.ViewportToWorldPoint(viewPostion);
            Move();
        }

        // Update is called once per frame
        protected new void Update()
        {
            base.Update();

            timeSinceLastForce += Time.deltaTime;
            timeSinceLastRotate += Time.deltaTime;

            // A new threshold between 2 and moveDelay is drawn every frame, so the spacing varies.
            // The timer starts at 2.0, so the first spin can come almost immediately.
            if (timeSinceLastRotate > UnityEngine.Random.Range(2.0f, moveDelay))
            {
                Rotate();
                timeSinceLastRotate = 0.0f;
            }


            if (timeSinceLastForce > UnityEngine.Random.Range(2.0f, moveDelay))
            {
                Move();
                timeSinceLastForce = 0.0f;
            }
            ViewportWrapper.Wrap(this.transform);

        }



        private void Rotate()
        {
            var direction = UnityEngine.Random.Range(0f, maxTorque);
            if (UnityEngine.Random.Range(0f, 1f) > 0.5)
            {
                direction = -direction;
            }

            GetComponent<Rigidbody2D>().AddTorque(direction);
        }

        private void Move()
        {
            // A nearly stopped cell (speed below 1) is pushed forward along its facing. A moving
            // cell is pushed backwards, which slows it or sends it the other way.
            if (GetComponent<Rigidbody2D>().velocity.magnitude < 1)
            {
                GetComponent<Rigidbody2D>().AddForce(transform.up * maxSpeed);
            }
            else
            {
                GetComponent<Rigidbody2D>().AddForce(-(transform.up * maxSpeed));
            }
        }
    }
}
