// The namespace of the game's UI scripts (PlayerResult.cs imports it); none of them lives here.
namespace Assets.GameAssets.Scripts.UI
{
}
