/*
 * Names three client kinds, each with a readable description attached through the Display
 * attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Contracts.Data.Auth {
    public enum WebClientType {
        [Display(Description = "Restful API Client")]
        RestApiClient = 0,
        [Display(Description = "Web Browser")]
        WebBrowser = 1,
        [Display(Description = "Mobile")]
        Mobile = 2,
    }
}
