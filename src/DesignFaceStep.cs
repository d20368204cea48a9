public enum DesignFaceStep
{
}
