/*
 * Moves one resource stack along the belt. FixedUpdate moves it toward a target with MovePosition,
 * chains to one queued next target, and destroys the stack once it has stood still for
 * destroyTime. Move either starts motion or, while the stack is moving or blocked, stores the
 * target as the next one. The vector (2,2,0) marks "no next target" throughout. Stacks with the
 * same id merge into the larger one, and the sprite is looked up by name with a suffix chosen by
 * quantity.
 */
using System.Linq;
using UnityEngine;

public class ResourceController : MonoBehaviour
{
    public Resource resource;
    public bool destroy;
    public bool isMoving;
    public bool isPickedUp;
    public bool isMoveBlock;
    public bool isInsideMachine;
    public float moveSpeed;
    public float destroyTime;
    public Vector3 deployPosition;
    public Vector3 movingToPosition;
    public Vector3 nextMovingToPosition;
    public GameObject origin;
    public GameObject latestCollision;
    public GameObject latestCollisionWhenBlocked;

    private float stoppedTime;
    private Game game;
    private Vector2 lastPosition;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidBody;

    void Awake()
    {
        this.isMoving = false;
        this.isMoveBlock = false;
        destroy = false;
        rigidBody = this.gameObject.GetComponent<Rigidbody2D>();
        game = GameObject.Find("Game").GetComponent<Game>();
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
    }

    public void SetVariables(int value, int cost, string id, string name, string fromMachine, string fromResource)
    {
        resource.value = value;
        resource.cost = cost;
        resource.id = id;
        resource.name = name;
        resource.fromMachine = fromMachine;
        resource.fromResource = fromResource;
    }

    // Update is called once per physics update
    void FixedUpdate()
    {
        // The stop timer runs out only while the position is unchanged since the previous physics
        // step, and any movement resets it.
        stoppedTime += Time.deltaTime;
        if (lastPosition != (Vector2)this.transform.position)
        {
            stoppedTime = 0f;
        }
        else if (stoppedTime >= destroyTime)
        {
            Destroy(this.gameObject);
        }

        if (this.isMoving)
        {
            rigidBody.MovePosition(Vector3.MoveTowards(this.transform.position, movingToPosition, moveSpeed * Time.deltaTime));
        }

        // Unity's Vector3 equality allows a small tolerance. Arrival starts the queued next
        // target, if there is one, and then restores the marker.
        if (this.transform.position == movingToPosition)
        {
            isMoving = false;
            origin = null;

            if (nextMovingToPosition != new Vector3(2f, 2f, 0f))
            {
                this.Move(nextMovingToPosition);
                nextMovingToPosition = new Vector3(2f, 2f, 0f);
            }
        }

        lastPosition = this.transform.position;
    }

    public void Move(Vector3 movingToPosition)
    {
        if (!this.isMoving && !this.isMoveBlock)
        {
            this.movingToPosition = movingToPosition;
            this.isMoving = true;
        } 
        else
        {
            // Only one pending target is kept, so a second call while moving overwrites the first.
            this.nextMovingToPosition = movingToPosition;
        }
    }

    public void Remove(int quantity)
    {
        this.resource.quantity -= quantity;

        if (this.resource.quantity <= 0)
        {
            Destroy(this.gameObject);
        }
        SetSpriteBasedOnQuantity();
    }

    public void MoveToNext()
    {
        Move(nextMovingToPosition);
    }

    public void Deploy()
    {
        // Clones this object at the same pose and hands the clone this resource before destroying
        // the original.
        GameObject g = Instantiate(this.gameObject, this.transform.position, this.transform.rotation);
        g.GetComponent<ResourceController>().resource = resource;
        Destroy(this.gameObject);
    }

    public void SetResource(Resource res)
    {
        this.resource = new Resource(res.value, res.cost, res.quantity, res.isUnlocked, 
            res.id, res.name, res.fromMachine, res.fromResource);
        // First() throws if no sprite is named RESOURCES_ followed by the id.
        spriteRenderer.sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + this.resource.id).First();
    }

    public void SetResource(Resource res, int quantity)
    {
        SetResource(res);
        this.resource.quantity = quantity;
        SetSpriteBasedOnQuantity();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Resource" && !destroy && !isInsideMachine)
        {
            ResourceController resourceController = col.GetComponent<ResourceController>();

            // Merges only when the other stack is not blocked, has the same id and is no larger.
            // For example, 3 meeting 2 becomes 5 and the 2 is destroyed. With equal stacks both
            // triggers fire, and the destroy flag set on the absorbed one stops it from merging
            // back.
            if (!resourceController.isMoveBlock && resourceController.resource.id == this.resource.id &&
                resourceController.resource.quantity <= this.resource.quantity)
            {
                resource.quantity += resourceController.resource.quantity;
                resourceController.destroy = true;
                Destroy(col.gameObject);
                SetSpriteBasedOnQuantity();
            }
        }
    }

    public void SetSpriteBasedOnQuantity()
    {
        string query = string.Empty;

        // Quantity 1 uses the base name, 2 adds _TWO, and 3 or more adds _MULTI. Zero or negative
        // quantities also fall back to the base name.
        if (resource.quantity == 1)
        {
            query = string.Empty;
        }
        else if (resource.quantity == 2)
        {
            query = "_TWO";
        }
        else if (resource.quantity >= 3)
        {
            query = "_MULTI";
        }

        spriteRenderer.sprite = game.resourceSprites.Where(s => s.name == "RESOURCES_" + this.resource.id + query).First();
    }
}
