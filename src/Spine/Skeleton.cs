/*
 * Declares an updatable contract and a constraint extending it with an integer Order.
 */
namespace Spine {
public interface IUpdatable {
	void Update ();
}
public interface IConstraint : IUpdatable {
	int Order { get; }
}
}
