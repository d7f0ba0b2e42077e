/*
 * Holds a single player, created with the model, that the mediators treat as current.
 */
namespace MiroLor.Blitz
{
    public class Model_Game
    {
        public Model_Player currentPlayer = new Model_Player();
    }
}
