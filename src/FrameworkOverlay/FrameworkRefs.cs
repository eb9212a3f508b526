namespace FrameworkOverlay
{
    /// <summary>
    /// Keys of the framework's texts; each name is looked up through
    /// LocalisationService.GetFrameworkText.
    /// </summary>
    public enum FrameworkRefs
    {
        TermsHeader,
        TermsHeaderUpdate,
        TermsBody,
        TermsBodyUpdate,
        AcceptTermsButton,
        OptInHeader,
        OptInBody,
        OptInButton,
        OptOutButton
    }
}
