/*
 * Gathers one user's profile: id, name, contact details, settings, and the onboarding questions
 * alongside that user's responses.
 */
using System;
using System.Collections.Generic;
using DRALETO.DTOs.DatabaseDtos;

namespace DRALETO.DTO.DatabaseDtos {
	public class UserDemographicsDto
	{
                public int UserId { get; set; }
                public String UserName { get; set; }
                public UserContactInfoDto ContactInformation { get; set; }
                public UserSettingsDto UserSettings { get; set; }
                /// <summary>
                /// Responses link to these questions through OnboardingQuestionId, not by list
                /// position.
                /// </summary>
                public IList<OnboardingQuestionDto> OnboardingQuestions { get; set; }
                public IList<OnboardingQuestionResponseDto> OnboardingQuestionResponses { get; set; }
	}
}
