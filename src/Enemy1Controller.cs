/*
 * Enemy that moves straight down at 3 units per second, or straight up with a flipped sprite if it
 * spawns below world y 0.
 */
using UnityEngine;

public class Enemy1Controller : EnemyController  {

    private static readonly float SpeedY = 3.0f;
    
    private float _invert = -1f;

    public override void Start() {
        base.Start();
        if (transform.position.y < 0) {
            _invert = 1f;

            GetComponent<SpriteRenderer>().flipY = true;
        }
    }

    public override void Update() {
        base.Update();
        var y = SpeedY * _invert * Time.deltaTime;
        transform.Translate(0, y, 0); 
    }

}
